/*
 * Lets the user view and edit their contact details (phone, mobile, zip code, email, address) next
 * to their bank sign-up list. Each time the view becomes visible it asks CoreComm for bank sign
 * info and user info, and the matching Res* overrides fill the controls through SynContext.Post.
 * Confirming, by button or by Enter in the address box, checks the mobile number and sends the
 * five contact fields to CoreComm.ReqModifyClientInfo. The reply to that request is shown in a
 * message box.
 */
using System.Windows;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.Common;
using Ralrorio.Base.Core;
using Ralrorio.Expression.Controls;
using Ralrorio.Base.Util;
using System.Windows.Controls;
using Ralrorio.Expression;
using System.Windows.Input;
using System.Collections.Generic;

namespace Ralrorio.Client.View.Other
{
	public partial class ModifyInfoView : CommonQuoteView
	{
		public ModifyInfoView()
        {
			InitializeComponent();

            // Editable boxes get both the input foreground and background; client name, remark and
            // the bank combo get only the foreground.
            this.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
			border.BorderBrush = BaseColors.GetBrush(BaseColors.QuoteBorder);
			textClientName.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
			textRemark.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
			comboBoxBank.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
			textPhoneCode.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
			textPhoneCode.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
			textMobile.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
			textMobile.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
			textZipCode.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
			textZipCode.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
			textEmail.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
			textEmail.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
			textAddress.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
			textAddress.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);

			// Requests run on every change to visible (NewValue true), so reopening the view
			// reloads its data, and hiding it sends nothing. The replies are handled in
			// ResClientBankSignInfo and ResQueryUserInfo.
			IsVisibleChanged += (sender, e) =>
			{
				if ((bool)e.NewValue)
				{
					CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
					CoreComm.Instance().ReqQueryUserInfo("");
				}
			};
		}

        /// <summary>
        /// Enter in the last field submits the same way as the confirm button; sender and args are
        /// passed as null, which confirmButton_Click does not read.
        /// </summary>
        private void textAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                confirmButton_Click(null,null);
            }
        }

        /// <summary>
        /// Only the editable contact boxes go into the request; client name is shown but never
        /// sent. If the mobile check fails, an error box appears and nothing is sent.
        /// </summary>
        private void confirmButton_Click(object sender, RoutedEventArgs e)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic["ClientPhone"] = textPhoneCode.Text;
            dic["ClientMobile"] = textMobile.Text;
            dic["ClientZipcode"] = textZipCode.Text;
            dic["ClientEmail"] = textEmail.Text;
            dic["ClientAddress"] = textAddress.Text;
            if (!CommonUtil.IsMobile(textMobile.Text))
            {
                FXMessageManager.Instance().Show(CoreResource.GetString("Msg_MobileError"), RalrorioUI.GetString("TipTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                CoreComm.Instance().ReqModifyClientInfo(dic, "");
            }
        }


		/// <summary>
		/// Runs the base handling first and, only on ReturnCode 0, rebuilds the bank combo on
		/// SynContext. Each item joins "Bank" and the capital account system number with a space,
		/// so "A" and "7" give "A 7". The first entry is selected and its Remark fills textRemark;
		/// an empty list leaves the combo empty and the remark unchanged.
		/// </summary>
		public override void ResClientBankSignInfo(WfDataSet dataset)
		{
			base.ResClientBankSignInfo(dataset);

			if (dataset.ReturnCode == 0)
			{
				SynContext.Post((state) =>
				{
					comboBoxBank.Items.Clear();

					foreach (var item in dataset.Value)
					{
						comboBoxBank.Items.Add(new ListBoxItem<string>(CommonUtil.GetValue(item, "Bank") + " " + CommonUtil.GetValue(item, TradeFactoryConstant.CAPITAL_ACCOUNT_SYS_NO)));
					}

					if (comboBoxBank.Items.Count > 0)
					{
						comboBoxBank.SelectedIndex = 0;
					}

                    if (dataset.Value.Count > 0)
                    {
                        textRemark.Text = CommonUtil.GetValue(dataset.Value[0], "Remark");
                    }
				}, dataset);
			}
		}
        /// <summary>
        /// Fills the same combo and remark as ResClientBankSignInfo but reads keys through the item
        /// indexer instead of CommonUtil.GetValue, so whichever reply arrives last decides what is
        /// shown.
        /// </summary>
        public override void ResQueryMainBank(WfDataSet dataset)
        {
            base.ResQueryMainBank(dataset);

            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    comboBoxBank.Items.Clear();

                    foreach (var item in dataset.Value)
                    {
                        comboBoxBank.Items.Add(new ListBoxItem<string>(item["Bank"] + " " + item["CapitalAccountSysNo"]));
                    }

                    if (comboBoxBank.Items.Count > 0)
                    {
                        comboBoxBank.SelectedIndex = 0;
                    }

                    if (dataset.Value.Count > 0)
                    {
                        textRemark.Text = dataset.Value[0]["Remark"];
                    }
                }, dataset);
            }
        }

        /// <summary>
        /// Copies the first record's fields into the boxes on SynContext; a non-zero ReturnCode or
        /// a null or empty Value leaves the boxes unchanged.
        /// </summary>
        public override void ResQueryUserInfo(WfDataSet dataset)
        {
            base.ResQueryUserInfo(dataset);

            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    if (dataset.Value!=null&&dataset.Value.Count>0)
                    {
                        textClientName.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientName");
                        textPhoneCode.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientPhone");
                        textMobile.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientMobile");
                        textZipCode.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientZipcode");
                        textEmail.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientEmail");
                        textAddress.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientAddress");
                    }
                }, dataset);
            }
        }

        /// <summary>
        /// Unlike the query handlers, this posts for every ReturnCode: 0 shows the success message,
        /// and any other value shows the returned ErrorInfo.
        /// </summary>
        public override void ResModifyClientInfo(WfDataSet dataset)
        {
            base.ResModifyClientInfo(dataset);

            SynContext.Post((state) =>
            {
                if (dataset.ReturnCode == 0)
                {
                    FXMessageManager.Instance().Show(CoreResource.GetString("Msg_ModifySucc"), RalrorioUI.GetString("Success"),MessageBoxButton.OK,MessageBoxImage.Information);
                }
                else
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, RalrorioUI.GetString("TipTitle"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, dataset);
        }

        /// <summary>
        /// Clears only the six text boxes; the bank combo and remark keep their content until the
        /// next bank reply replaces them.
        /// </summary>
        public override void Reset()
        {
            textClientName.Text = string.Empty;
            textPhoneCode.Text = string.Empty;
            textMobile.Text = string.Empty;
            textZipCode.Text = string.Empty;
            textEmail.Text = string.Empty;
            textAddress.Text = string.Empty;
        }
	}
}
