/*
 * Profile-editing panel for the client's contact details. Each time it becomes visible it requests
 * bank sign-up info and user info through CoreComm. The overridden Res methods handle the replies:
 * they fill the bank list, remark and text boxes, and they change controls only inside delegates
 * posted through SynContext. Confirming, by the button or by Enter in the address box, checks the
 * mobile number and then sends the five contact fields. ResModifyClientInfo reports success or the
 * returned error. Reset empties only the text boxes.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Base.Core;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.Core;
using MahApps.Metro.Controls;
using Ralrorio.Client.Common;

namespace Ralrorio.Client.View.Other
{
    /// <summary>
    /// ModifyInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyInfoView : CommonQuoteView
    {
        public ModifyInfoView()
        {
            InitializeComponent();

            // Colours come from BaseColors in code. The read-only name, remark and bank controls
            // get only the TradeInput foreground, while the five editable boxes also get the
            // TradeInputBg background.
            this.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            this.border.BorderBrush = BaseColors.GetBrush(BaseColors.QuoteBorder);
            this.textClientName.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            this.textRemark.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            this.comboBoxBank.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            this.textPhoneCode.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
            this.textPhoneCode.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            this.textMobile.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
            this.textMobile.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            this.textZipCode.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
            this.textZipCode.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            this.textEmail.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
            this.textEmail.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            this.textAddress.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
            this.textAddress.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);

            // The handler runs on every visibility change but requests only when NewValue is true.
            // So the data is fetched again each time the panel is shown, not just once.
            this.IsVisibleChanged += delegate(object sender, DependencyPropertyChangedEventArgs e)
            {
                if ((bool)e.NewValue)
                {
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                    CoreComm.Instance().ReqQueryUserInfo("");
                }
            };
        }

        /// <summary>
        /// Enter in the last input box acts as Confirm. Nulls are passed because
        /// confirmButton_Click never reads its arguments.
        /// </summary>
        private void textAddress_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                confirmButton_Click(null, null);
            }
        }

        private void confirmButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the five editable contact fields are sent, taken as typed with no trimming.
            // Client name, bank and remark are not part of the request.
            Dictionary<string, object> dic = new Dictionary<string,object>();
            dic["ClientTelCountryCode"] = textPhoneCode.Text;
            dic["ClientTelephone"] = textMobile.Text;
            dic["ClientPostCode"] = textZipCode.Text;
            dic["ClientEmail"] = textEmail.Text;
            dic["ClientAddress"] = textAddress.Text;

            //如果手机号码填写错误则警告一下
            if (!CommonUtil.IsMobile(this.textMobile.Text))
            {
                // When the mobile check fails, an error box is shown and the method returns
                // without sending anything. No other field is validated before sending.
                FXMessageManager.Instance().Show(Ralrorio.Base.Core.CoreResource.GetString("ErrorNotice"), Ralrorio.Base.Core.CoreResource.GetString("ErrMessage_100009"), 
                                                 MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null);
                return;
            }

            //采用回调模式
            CoreComm.Instance().ReqModifyClientInfo(dic, ""); 
        }

        /// <summary>
        /// Runs the base handler first. On a zero return code it rebuilds the bank list from the
        /// dataset rows. On any other code the combo box and remark are left as they were.
        /// </summary>
        public override void ResClientBankSignInfo(WfDataSet dataset)
        {
            base.ResClientBankSignInfo(dataset);

            if (dataset.ReturnCode == 0)
            {
                // The lambda reads the captured dataset directly. The state argument passed to
                // Post is not used inside it.
                SynContext.Post((state) =>
                {
                    // The list is cleared first, so each reply replaces the items rather than
                    // adding to them after every showing.
                    comboBoxBank.Items.Clear();

                    foreach (Dictionary<string, string> item in dataset.Value)
                    {
                        // Each row becomes one entry of BankNo, then the Common_Split resource,
                        // then BankName, all read with CommonUtil.GetValue.
                        comboBoxBank.Items.Add(new KeyValue<string>(
                            CommonUtil.GetValue(item, "BankNo")
                            + CoreResource.GetString("Common_Split")
                            + CommonUtil.GetValue(item, "BankName")));
                    }

                    // Example: two rows give two entries, and index 0 is selected. With no rows
                    // nothing is selected and the remark is not touched.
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
        /// Same rebuild as ResClientBankSignInfo, but keys are read with the dictionary indexer.
        /// Every row must therefore contain BankNo and BankName, and the first row must also
        /// contain Remark.
        /// </summary>
        public override void ResQueryMainBank(WfDataSet dataset)
        {
            base.ResQueryMainBank(dataset);

            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    comboBoxBank.Items.Clear();

                    foreach (Dictionary<string, string> item in dataset.Value)
                    {
                        comboBoxBank.Items.Add(new KeyValue<string>(
                            item["BankNo"]
                            + CoreResource.GetString("Common_Split")
                            + item["BankName"]));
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
        /// Only the first row is used. A null or empty Value leaves the boxes holding their earlier
        /// text. Missing keys are read through CommonUtil.GetDicValueByKey.
        /// </summary>
        public override void ResQueryUserInfo(WfDataSet dataset)
        {
            base.ResQueryUserInfo(dataset);

            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    if (dataset.Value != null && dataset.Value.Count > 0)
                    {
                        // The name box is filled here, but confirmButton_Click never sends it
                        // back.
                        textClientName.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientName");
                        textPhoneCode.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientTelCountryCode");
                        textMobile.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientTelephone");
                        textZipCode.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientPostCode");
                        textEmail.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientEmail");
                        textAddress.Text = CommonUtil.GetDicValueByKey(dataset.Value[0], "ClientAddress");
                    }
                }, dataset);           
            }
        }

        /// <summary>
        /// Unlike the other handlers, this one posts whatever the return code is. Failures are
        /// therefore shown too.
        /// </summary>
        public override void ResModifyClientInfo(WfDataSet dataset)
        {
            base.ResModifyClientInfo(dataset);
            SynContext.Post((state) =>
            {
                if (dataset.ReturnCode == 0)
                {
                    //成功
                    FXMessageManager.Instance().Show(CoreResource.GetString("ModifyInfoSuccess"), CoreResource.GetString("Tips"), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None, null);
                }
                else
                {
                    // A failure shows the server's ErrorInfo as the message, with the ErrorNotice
                    // resource as the title.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, CoreResource.GetString("ErrorNotice"), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None, null);
                }
            }, dataset);
        }

        /// <summary>
        /// Clears the six text boxes. The bank list and remark stay until the next bank reply
        /// replaces them.
        /// </summary>
        public override void Reset()
        {
            this.textClientName.Text=string.Empty;
            this.textPhoneCode.Text=string.Empty;
            this.textMobile.Text=string.Empty;
            this.textZipCode.Text=string.Empty;
            this.textEmail.Text=string.Empty;
            this.textAddress.Text = string.Empty;
        }
    }
}
