/*
 * Runs the cash-in form: each time the view becomes visible it asks the server for the client's
 * bank accounts, and ResClientBankSignInfo refills the bank combo box from the reply. On submit,
 * OnSubmit validates the bank, amount and password, then sends a cash-in request tagged with
 * UniqueId. ResClientCashIn matches replies by that token and, on the UI thread through
 * SynContext, does one of three things: opens a returned web URL, writes returned HTML to a local
 * file and opens it, or reports success and broadcasts a refresh message. The Return key moves
 * focus from bank to amount to password, and then submits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Base.Util;
using Ralrorio.Base.Core;
using Ralrorio.Control.NumericUpDown.Implementation;

namespace Ralrorio.Client.View.Cash
{
    public partial class CashInView : CommonQuoteView
    {
        /// <summary>
        /// Folder under the roaming ApplicationData path; ResClientCashIn creates it when it is
        /// missing, just before writing the page.
        /// </summary>
        private static readonly string HtmlDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\safpay";

        /// <summary>
        /// The file name is fixed, so each HTML reply overwrites the page from the one before.
        /// </summary>
        private static readonly string HtmlPath = HtmlDir + "\\safpay.html";

        public CashInView()
        {
            InitializeComponent();
            // Fires on both show and hide. Only becoming visible requests a new bank list, but the
            // form is cleared either way, so switching tabs discards a typed amount and password.
            this.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    // The reply arrives in ResClientBankSignInfo, which rebuilds the combo box.
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                }
                Reset();
            };

        }

        /// <summary>
        /// Clears only the amount and password; the selected bank is kept.
        /// </summary>
        public override void Reset()
        {
            NumericUpDownAmount.Value = 0;
            PasswordBoxPay.Password = "";
        }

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
                // OnSubmit uses neither argument, so passing nulls is enough.
                OnSubmit(null, null);
            }
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure after showing its message: a
        /// bank is selected, that account is bound, the amount is above zero, and a password is
        /// entered.
        /// </summary>
        private void OnSubmit(object sender, RoutedEventArgs e)
        {
            if (ComboBoxBank.SelectedValue == null)
            {
                FXMessageManager.Instance().Show(ResourceUtil.GetMessage("EnterBankCustomTips"), ResourceUtil.GetMessage("Tips"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }

            BankSignInfo bankSignInfo = (BankSignInfo)ComboBoxBank.SelectedValue;
            if (!EnumBankAcctStatus.Binded.GetValue().Equals(bankSignInfo.BankAcctStatus))
            {
                FXMessageManager.Instance().Show(ResourceUtil.GetMessage("OutOrIn"), ResourceUtil.GetMessage("Tips"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }

            // The value is nullable, so an empty field is rejected here along with zero or a
            // negative amount.
            if (NumericUpDownAmount.Value == null || NumericUpDownAmount.Value <= 0.0)
            {
                FXMessageManager.Instance().Show(ResourceUtil.GetMessage("InputValidAmount"), ResourceUtil.GetMessage("Tips"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }

            if (string.IsNullOrEmpty(PasswordBoxPay.Password))
            {
                FXMessageManager.Instance().Show(ResourceUtil.GetMessage("InputBankPassword"), ResourceUtil.GetMessage("Tips"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            // Invariant culture keeps the decimal separator a dot on any machine, so 1234.5 is
            // sent as "1234.5" and never as "1234,5".
            var money = CommonUtil.FormatPriceDouble((double)NumericUpDownAmount.Value.Value, 2);
            string money2 = money.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string inTranPlaceHolder = ResourceUtil.GetMessage("ConfimInTran") + money2;

            // The ELRABEX channel skips the yes/no prompt and opens a modal CashConfirmView, which
            // also gets the account's mobile number; no request is sent from this method for that
            // channel.
            if (EnumBank.ELRABEX.GetValue().Equals(bankSignInfo.BankChannel))
            {
                CashConfirmView confirmView = new CashConfirmView();
                confirmView.Owner = Application.Current.MainWindow;
                confirmView.Init(EnumCashInOut.In, bankSignInfo.BankChannel, money2, PasswordBoxPay.Password, bankSignInfo.MobileTel);
                confirmView.ShowDialog();
                return;
            }

            MessageBoxResult _result = FXMessageManager.Instance().Show(inTranPlaceHolder, ResourceUtil.GetMessage("InConfirmTip"), MessageBoxButton.YesNo, MessageBoxImage.Question, MsgDirection.None);
            // OK is accepted as well as Yes.
            if (_result == MessageBoxResult.Yes || _result == MessageBoxResult.OK)
            {
                // UniqueId is the control token that lets ResClientCashIn ignore replies meant for
                // other views.
                CoreComm.Instance().ReqClientCashIn(money2, PasswordBoxPay.Password, "", "", EnumTerminalType.PC.GetValue(), EnumThirdPayMode.WB.GetValue(), UniqueId);
            }
        }

        public override void ResClientBankSignInfo(WfDataSet dataset)
        {
            base.ResClientBankSignInfo(dataset);
            // A failed reply leaves the current combo box contents untouched.
            if (dataset.ReturnCode == 0)
            {
                SynContext.Post((state) =>
                {
                    ComboBoxBank.Items.Clear();
                    foreach (var item in dataset.Value)
                    {
                        // The display text is the channel, a space, "(" and the account id. The
                        // value is a BankSignInfo that OnSubmit casts back from SelectedValue;
                        // BankCardNo holds custAcctId, while CustAcctId and OrganFlag stay unset.
                        ComboBoxBank.Items.Add(new { Key = CommonUtil.GetValue(item, "BankChannel") + " " + "(" + CommonUtil.GetValue(item, "custAcctId"), Value = new BankSignInfo() { BankChannel = CommonUtil.GetValue(item, "BankChannel"), BankCode = CommonUtil.GetValue(item, "BankCode"), BankCardNo = CommonUtil.GetValue(item, "custAcctId"), BankAcctStatus = CommonUtil.GetValue(item, "BankAcctStatus"), BankAcctType = CommonUtil.GetValue(item, "BankAcctType"), MobileTel = CommonUtil.GetValue(item, "MobileTel") } });
                    }

                    if (ComboBoxBank.Items.Count > 0)
                    {
                        // Preselects the first account so the user can submit without choosing
                        // one.
                        ComboBoxBank.SelectedIndex = 0;
                    }

                }, dataset);
            }
        }

        private static bool IsWebUrl(string url)
        {
            Uri uri;
            return Uri.TryCreate(url, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        public override void ResClientCashIn(WfDataSet dataset)
        {
            // A reply with no token is handled by every instance.
            if (dataset.Token != null && dataset.Token.CtrlToken != UniqueId)
            {
                return;
            }

            SynContext.Post((state) =>
            {
                // The work is posted, so a reply that arrives after the user has switched away is
                // dropped.
                if (this.Visibility != Visibility.Visible)
                {
                    return;
                }
                if (dataset.ReturnCode == 0)
                {
                    // Only the first row is inspected. The Url key is checked first, then Html,
                    // and if neither is present the reply counts as a plain success.
                    if (dataset.Value != null && dataset.Value.Count > 0 && dataset.Value[0].ContainsKey("Url"))
                    {
                        FXMessageManager.Instance().Show(ResourceUtil.GetMessage("SafpayTips"), ResourceUtil.GetMessage("Hint"), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                        this.Reset();
                        string url = CommonUtil.GetValue(dataset.Value[0], "Url");
                        // Any other URL is not opened, but the message has already been shown and
                        // the form reset.
                        if (IsWebUrl(url))
                        {
                            Process.Start(url);
                        }
                        return;
                    }
                    else if (dataset.Value != null && dataset.Value.Count > 0 && dataset.Value[0].ContainsKey("Html"))
                    {
                        FXMessageManager.Instance().Show(ResourceUtil.GetMessage("SafpayTips"), ResourceUtil.GetMessage("Hint"), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                        this.Reset();
                        string Html = CommonUtil.GetValue(dataset.Value[0], "Html");
                        if (!Directory.Exists(HtmlDir))
                        {
                            Directory.CreateDirectory(HtmlDir);
                        }
                        // Written as UTF-8, replacing any earlier page.
                        File.WriteAllText(HtmlPath, Html, System.Text.Encoding.UTF8);
                        // Opens the file URI with whatever handler the system has registered for
                        // it.
                        Process.Start("file://" + HtmlPath);
                        return;
                    }

                    FXMessageManager.Instance().Show(ResourceUtil.GetMessage("SafpaySucc"), ResourceUtil.GetMessage("Hint"), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                    this.Reset();
                    // Only the plain-success path broadcasts the refresh; the Url and Html paths
                    // return before reaching it.
                    Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.RefreshQureyCash, null));
                }
                else
                {
                    // Shows the server's error text and leaves the form filled so the user can
                    // retry.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, ResourceUtil.GetMessage("Tips"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                }
            }, null);
        }
    }
}
