/*
 * Lets the user withdraw cash to a signed bank account. Each time the view becomes visible it
 * requests the bank sign list, and the response fills ComboBoxBank. Pressing Enter moves focus
 * from bank to amount to password and then submits. OnSubmit validates the inputs in order, then
 * either hands off to CashConfirmView for the ELRABEX channel or asks for confirmation and sends
 * ReqClientCashOut tagged with UniqueId. ResClientCashOut uses that tag to ignore replies meant
 * for other views.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// 提取现金
    /// </summary>
    public partial class CashOutView : CommonQuoteView
    {
        public CashOutView()
        {
            InitializeComponent();
            // This fires on both show and hide. The list is re-requested only on show, but the
            // inputs are cleared either way, so an amount or password never survives hiding.
            this.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                }
                this.Reset();
            };
        }

        public override void Reset()
        {
            this.NumericUpDownAmount.Value = 0;
            this.PasswordBoxPay.Password = "";
        }

        private void comboBoxBank_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.NumericUpDownAmount.Focus();
            }
        }

        private void numericUpDownAmount_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.PasswordBoxPay.Focus();
            }
        }

        private void passwordBoxPay_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.OnSubmit(null, null);
            }
        }

        private void OnSubmit(object sender, RoutedEventArgs e)
        {
            // The checks run in a fixed order and stop at the first failure: a bank is chosen, the
            // account is bound, the amount is positive and the password is not empty.
            if (this.ComboBoxBank.SelectedValue == null)
            {
                FXMessageManager.Instance().Show("CashSelBank", "ERROR_WARNING", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            var item = (BankSignInfo)this.ComboBoxBank.SelectedValue;
            // An account passes only when its BankAcctStatus string equals the Binded value, so
            // any other status, including null, is rejected.
            if (EnumBankAcctStatus.Binded.GetValue().Equals(item.BankAcctStatus) == false)
            {
                FXMessageManager.Instance().Show("CashNoBindYet", "ERROR_WARNING", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Value is nullable, so a cleared field is rejected along with zero and negative
            // amounts.
            if (NumericUpDownAmount.Value == null || NumericUpDownAmount.Value <= 0)
            {
                FXMessageManager.Instance().Show("CashAmountWrong", "ERROR_WARNING", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrEmpty(this.PasswordBoxPay.Password))
            {
                FXMessageManager.Instance().Show("CashErrorPwd", "ERROR_WARNING", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // The amount is cut to two decimals and printed with the invariant culture, so it
            // always uses '.' as the separator; for example, 100.5 is sent as "100.5" under any
            // user locale.
            var tempAmount = CommonUtil.FormatPriceDouble(NumericUpDownAmount.Value.Value, 2);
            var strAmount = tempAmount.ToString(CultureInfo.InvariantCulture);
            var content = string.Format(Ralrorio.Base.Core.CoreResource.GetString("CashOutConfirm"), strAmount);

            // For ELRABEX, CashConfirmView receives amount, password and mobile number. This view
            // sends no request on that path.
            if (EnumBank.ELRABEX.GetValue().Equals(item.BankChannel))
            {
                var confirmDialog = new CashConfirmView { Owner = System.Windows.Application.Current.MainWindow };
                confirmDialog.Init(EnumCashInOut.Out, item.BankChannel, strAmount, this.PasswordBoxPay.Password, item.MobileTel);
                confirmDialog.ShowDialog();

                return;
            }

            // Both Yes and OK are treated as consent.
            var result = FXMessageManager.Instance().Show(content, "SRV_CONFIRM_QUERY", MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                // UniqueId is sent as the control token so that ResClientCashOut can match the
                // reply to this view.
                CoreComm.Instance().ReqClientCashOut(strAmount, this.PasswordBoxPay.Password, "", "", "", this.UniqueId);
            }
        }

        public override void ResClientBankSignInfo(WfDataSet dataset)
        {
            // The base handler runs for every response, before the return code is checked.
            base.ResClientBankSignInfo(dataset);
            if (dataset.ReturnCode == 0)
            {
                // The list is rebuilt on the synchronization context and replaces all earlier
                // entries. Each item shows "channel name - card number" and carries a BankSignInfo
                // with the fields that OnSubmit and CashConfirmView read.
                SynContext.Post((state) =>
                {
                    this.ComboBoxBank.Items.Clear();
                    foreach (var bankSign in dataset.Value)
                    {
                        ComboBoxBank.Items.Add(new KeyValueItem<string, BankSignInfo>(
                            bankSign.GetValue(ResponseDataName.BankChannelName) + " - " + bankSign.GetValue(ResponseDataName.BankCardNo),
                            new BankSignInfo
                            {
                                BankChannel = bankSign.GetValue(ResponseDataName.BankChannel),
                                BankCode = bankSign.GetValue(ResponseDataName.BankCode),
                                BankCardNo = bankSign.GetValue(ResponseDataName.BankCardNo),
                                BankAcctStatus = bankSign.GetValue(ResponseDataName.BankAcctStatus),
                                BankAcctType = bankSign.GetValue(ResponseDataName.BankAcctType),
                                MobileTel = bankSign.GetValue(ResponseDataName.MobileTel)
                            }));
                    }
                    // The first bank is preselected. An empty list leaves nothing selected, so
                    // OnSubmit will ask the user to choose a bank.
                    if (ComboBoxBank.Items.Count > 0) ComboBoxBank.SelectedIndex = 0;
                }, dataset);
            }
        }

        public override void ResClientCashOut(WfDataSet dataset)
        {
            // A reply carrying another view's token is ignored, while a reply with no token at all
            // is still handled.
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
            {
                return;
            }
            SynContext.Post((state) =>
            {
                // If the view was hidden before the reply arrived, no message is shown.
                if (this.Visibility != Visibility.Visible)
                {
                    return;
                }
                if (dataset.ReturnCode == 0)
                {
                    FXMessageManager.Instance().Show("CashOutSuc", "APP_TIPS", MessageBoxButton.OK, MessageBoxImage.Information);
                    this.Reset();
                    // After a successful withdrawal, listeners are sent a RefreshQureyCash
                    // message.
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.RefreshQureyCash, null));
                }
                else
                {
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, "ERROR_WARNING", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }, null);
        }
    }
}
