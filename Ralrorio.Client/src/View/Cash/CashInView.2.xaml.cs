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
    /// CashInView.xaml 的交互逻辑
    /// </summary>
    public partial class CashInView :CommonQuoteView
    {
        public CashInView()
        {
            InitializeComponent();
            // Reset runs on every visibility change, so showing and hiding both clear the amount
            // and password. Only showing asks again for the bank list.
            this.IsVisibleChanged += ((sender, e) =>
            {
                bool isShow = (bool)e.NewValue;
                if (isShow)
                {
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                }
                Reset();
            });
        }


        /// <summary>
        /// Clears only the amount and password. The bank list and its selection stay until the next
        /// bank sign info reply rebuilds them.
        /// </summary>
        public override void Reset()
        {
           
            NumericUpDownAmount.Value = 0;
            PasswordBoxPay.Password = "";
        }

        /// <summary>
        /// Pressing Enter walks the form: bank combo to amount, amount to password (next handler),
        /// and password to OnSubmit.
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
                // The null arguments are harmless because OnSubmit reads only control state, so
                // Enter acts like the submit button.
                OnSubmit(null, null);
            }
        }

        /// <summary>
        /// The checks run in order and stop at the first failure with a message: an account is
        /// selected, its BankAcctStatus equals the Binded value, the amount is positive and the
        /// password is non-empty. Nothing is sent before all of them pass.
        /// </summary>
        private void OnSubmit(object sender, RoutedEventArgs e)
        {

            if (ComboBoxBank.SelectedValue == null)
            {
                Ralrorio.Expression.Controls.FXMessageManager.Instance().Show("请选择银行帐号", "提 示", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The cast expects SelectedValue to yield the BankSignInfo that ResClientBankSignInfo
            // stores as each item's Value.
            BankSignInfo bk = (BankSignInfo)ComboBoxBank.SelectedValue;

            if (!EnumBankAcctStatus.Binded.GetValue().Equals(bk.BankAcctStatus))
            {
                Ralrorio.Expression.Controls.FXMessageManager.Instance().Show("银行账户未签约或不可用！", "提 示", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // This rejects an empty box and zero or negative amounts. Reset sets 0, so a fresh
            // form stops here until an amount is typed.
            if (NumericUpDownAmount.Value == null || NumericUpDownAmount.Value <= 0)
            {
                Ralrorio.Expression.Controls.FXMessageManager.Instance().Show("请输入正确的入金金额", "提 示", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }


            if (string.IsNullOrEmpty(PasswordBoxPay.Password))
            {
                Ralrorio.Expression.Controls.FXMessageManager.Instance().Show("请输入资金密码！", "提 示", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

 
            // The invariant culture keeps a dot as the decimal separator, so 12.5 is sent as
            // "12.5" and not "12,5" under a comma-decimal locale.
            string amount = CommonUtil.FormatPriceDouble(NumericUpDownAmount.Value.Value, 2).ToString(CultureInfo.InvariantCulture);
            string hint ="入金金额:" + amount;


            // For the ELRABEX channel, a modal CashConfirmView is opened and given the bank's mobile
            // number. Other channels confirm with Yes/No and send the request from here.
            if (EnumBank.ELRABEX.GetValue().Equals(bk.BankChannel))
            {
                CashConfirmView view = new CashConfirmView();
                view.Owner = Application.Current.MainWindow;
                view.Init(EnumCashInOut.In, bk.BankChannel, amount, PasswordBoxPay.Password, bk.MobileTel);
                view.ShowDialog();
            }
            else
            {
                MessageBoxResult result = Ralrorio.Expression.Controls.FXMessageManager.Instance().Show(hint, "系统提示框", MessageBoxButton.YesNo, MessageBoxImage.Question);
                // Either Yes or OK counts as confirmation; any other result sends nothing.
                if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                {

                    // UniqueId travels with the request so ResClientCashIn can match the reply to
                    // this view.
                    CoreComm.Instance().ReqClientCashIn(amount, PasswordBoxPay.Password, "", "",UniqueId);
                }
            }
        }


        public override void ResClientBankSignInfo(WfDataSet dataset)
        {
            base.ResClientBankSignInfo(dataset);


            // On a failed reply only the base handler runs, and the current list is kept.
            if (dataset.ReturnCode == (int)ErrorCode.Success)
            {
                // The combo box is changed inside a callback posted through SynContext, with the
                // dataset passed as state.
                SynContext.Post((state) =>
                {

                    ComboBoxBank.Items.Clear();
                    foreach (var dic in dataset.Value)
                    {
                        // Each item's key is the display text BankName(BankCardNo), for example
                        // Bank(1234). Its value is a BankSignInfo built from the same row.
                        ComboBoxBank.Items.Add(new KeyValuePair<string, BankSignInfo>(
                             CommonUtil.GetValue(dic, "BankName") + "(" + CommonUtil.GetValue(dic, "BankCardNo")+")",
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
                    // Selecting the first account gives OnSubmit a default. An empty reply leaves
                    // nothing selected, and OnSubmit then asks for an account.
                    if (ComboBoxBank.Items.Count > 0)
                        ComboBoxBank.SelectedIndex = 0;

                },dataset);
            }
        }

        public override void ResClientCashIn(WfDataSet dataset)
        {
            // A reply with a null token is still handled. One whose CtrlToken differs from
            // UniqueId is ignored.
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
            {
                return;
            }

            SynContext.Post((state) =>
            {
                // A reply that arrives after the view was hidden shows nothing and leaves the form
                // untouched.
                if (Visibility != Visibility.Visible)
                    return;
                //入金成功
                if (dataset.ReturnCode == (int)ErrorCode.Success)
                {
                    FXMessageManager.Instance().Show(
                        "入金申请成功,请通过柜台办理入金业务.",
                        "温馨提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    Reset();
                    // A success clears the form and broadcasts RefreshQureyCash through the
                    // MvvmLight messenger to any registered recipients.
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
