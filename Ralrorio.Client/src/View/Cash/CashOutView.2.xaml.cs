/*
 * Runs a cash-out (withdrawal) form. Bank accounts arrive in ResClientBankSignInfo and fill
 * ComboBoxBank. OnSubmit checks the account, amount and fund password, then either opens a modal
 * CashConfirmView marked Out or asks Yes/No and sends ReqClientCashOut itself. Because the
 * cash-out request carries UniqueId, ResClientCashOut can skip replies tagged for another control.
 * The flow matches the cash-in view; only the direction, the request call and the messages differ.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


using Ralrorio.Base.Main;
using Ralrorio.Control.DataGrid;
using Ralrorio.Client.Core;
using Ralrorio.Base.Common;
using GalaSoft.MvvmLight.Messaging;
using System.Globalization;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Views;
using Ralrorio.Client.Controls;
using Ralrorio.Expression.Controls;
 
namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// CashOutView.xaml 的交互逻辑
    /// </summary>
    public partial class CashOutView :CommonQuoteView
    {
        public CashOutView()
        {
            InitializeComponent();

            // Every show or hide resets the amount and password. Only a show sends a new bank sign
            // info request, and its reply later replaces the combo box contents.
            this.IsVisibleChanged += ((sender, e) =>
                {
                    bool isShow = (bool)e.NewValue;
                    if (isShow)
                    {
                        CoreComm.Instance().ReqClientBankSignInfo(null,null,"");
                    }
                    Reset();
                });
        }
         

        /// <summary>
        /// Leaves the bank selection alone and sets the amount back to 0, which OnSubmit rejects
        /// until the user enters a positive value.
        /// </summary>
        public override void Reset()
        {
         
            NumericUpDownAmount.Value = 0;
            PasswordBoxPay.Password = "";
        }

        /// <summary>
        /// Pressing Enter moves focus bank to amount to password, and Enter in the password box
        /// submits.
        /// </summary>
        private void comboBoxBank_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                NumericUpDownAmount.Focus();
            }
        }

        private void numericUpDownAmount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                
                PasswordBoxPay.Focus(); 
            }
        }

        private void passwordBoxPay_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // OnSubmit ignores its sender and event arguments, so passing null here behaves
                // the same as clicking submit.
                OnSubmit(null, null);
            }
        }

        /// <summary>
        /// The guards run in a fixed order, each showing a message and returning: account selected,
        /// status equal to Binded, amount above zero, password present. Only after all of them does
        /// confirmation happen.
        /// </summary>
        private void OnSubmit(object sender, RoutedEventArgs e)
        {

            if (ComboBoxBank.SelectedValue == null)
            {
                Ralrorio.Expression.Controls.FXMessageManager.Instance().Show("请选择银行帐号", "提 示", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // This relies on SelectedValue resolving to the BankSignInfo held as the Value of each
            // KeyValuePair item.
            BankSignInfo bk = (BankSignInfo)ComboBoxBank.SelectedValue;

            if (!EnumBankAcctStatus.Binded.GetValue().Equals(bk.BankAcctStatus))
            {
                Ralrorio.Expression.Controls.FXMessageManager.Instance().Show("银行账户未签约或不可用！", "提 示", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            if (NumericUpDownAmount.Value == null || NumericUpDownAmount.Value <= 0)
            {
                Ralrorio.Expression.Controls.FXMessageManager.Instance().Show("请输入正确的取款金额", "提 示", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }


            if (string.IsNullOrEmpty(PasswordBoxPay.Password))
            {
                Ralrorio.Expression.Controls.FXMessageManager.Instance().Show("请输入资金密码！", "提 示", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }


            // The amount is formatted to 2 places and then printed with the invariant culture, so
            // the decimal separator is always a dot whatever the user's locale.
            string amount = CommonUtil.FormatPriceDouble(NumericUpDownAmount.Value.Value, 2).ToString(CultureInfo.InvariantCulture);
            string hint = "取款金额:" + amount;


            // For the ELRABEX channel, confirmation moves to a modal CashConfirmView, which is given
            // the phone number from the bank record. Other channels use a plain Yes/No prompt and
            // send the request from here.
            if (EnumBank.ELRABEX.GetValue().Equals(bk.BankChannel))
            {
                CashConfirmView view = new CashConfirmView();
                view.Owner = Application.Current.MainWindow;
                view.Init(EnumCashInOut.Out, bk.BankChannel, amount, PasswordBoxPay.Password, bk.MobileTel);
                view.ShowDialog();
            }
            else
            {
                MessageBoxResult result = Ralrorio.Expression.Controls.FXMessageManager.Instance().Show(hint, "系统提示框", MessageBoxButton.YesNo, MessageBoxImage.Question);
                // Yes and OK are both treated as approval; No or closing the box sends no request.
                if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                {
                    // Unlike cash-in, this call takes three empty strings before UniqueId.
                    // UniqueId lets ResClientCashOut tell its own reply apart.
                    CoreComm.Instance().ReqClientCashOut(amount, PasswordBoxPay.Password, "", "","",UniqueId);
                }
            }
           
        }


        public override void ResClientBankSignInfo(WfDataSet dataset)
        {
            // The base handler always runs first; the list is rebuilt only when ReturnCode is
            // Success.
            base.ResClientBankSignInfo(dataset);
            if (dataset.ReturnCode == (int)ErrorCode.Success)
            {
                SynContext.Post((state) =>
                {

                    // Clearing first means a repeated reply replaces the accounts rather than
                    // appending duplicates.
                    ComboBoxBank.Items.Clear();
                    foreach (var dic in dataset.Value)
                    {
                        ComboBoxBank.Items.Add(new KeyValuePair<string, BankSignInfo>(
                            CommonUtil.GetValue(dic, "BankName") + "(" + CommonUtil.GetValue(dic, "BankCardNo") + ")",
                            new BankSignInfo
                                {
                                    BankChannel = CommonUtil.GetValue(dic, "BankChannel"),
                                    BankCode = CommonUtil.GetValue(dic, "BankCode"),
                                    BankCardNo = CommonUtil.GetValue(dic, "BankCardNo"),
                                    BankAcctStatus = CommonUtil.GetValue(dic, "BankAcctStatus"),
                                    BankAcctType = CommonUtil.GetValue(dic, "BankAcctType"),
                                    MobileTel = CommonUtil.GetValue(dic, "MobileTel")
                                }));
                    }
                    // The first account is preselected when any exist. With none, SelectedValue
                    // stays null and submit stops at the account check.
                    if (ComboBoxBank.Items.Count > 0)
                        ComboBoxBank.SelectedIndex = 0;
 
                }, dataset);
            }
        }

        public override void ResClientCashOut(WfDataSet dataset)
        {
            // A token naming a different CtrlToken means the request came from another control, so
            // the reply is dropped. A null token is processed.
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
            {
                return;
            }
            SynContext.Post((state) =>
            {
                // Once the view is no longer visible, a late reply is discarded without a message.
                if (Visibility != Visibility.Visible)
                    return;
                //取款成功
                if (dataset.ReturnCode == (int)ErrorCode.Success)
                {
                    FXMessageManager.Instance().Show(
                        "出金申请成功, 请通过柜台办理出金业务.","温馨提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    // After a successful submission the form is reset, and RefreshQureyCash is
                    // sent so other views registered for that message can update.
                    Reset();
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshQureyCash, null));
                }
                else
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, "提 示", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }, null);

        }


    }
}
