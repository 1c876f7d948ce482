/*
 * Lets the user subscribe to an offering by entering a security code and a quantity, fills in the
 * prepaid amount and frozen fee from the offering's price and fee rate, and submits through
 * OriginalSaleViewModel. Typing a six-character code looks up the offering and stores it in
 * curFaShouModel, which both the amount calculation and the submit step depend on. Input flows
 * from the code box to curFaShouModel, then to the money and fee boxes, then to
 * SendRequestOriginalSaleSubmit. Two tab buttons switch between an offering query list and an
 * application list, and application rows can be paid or cancelled by status. Refresh messages
 * re-run the marked tab's query only while the fund account captured at construction still matches
 * the current user.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Ralrorio.Expression;
using Ralrorio.Client.Common;
using Ralrorio.Client.ViewModel;
using Ralrorio.Base;
using Ralrorio.Base.Grid;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.BaseCtrl;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.Core;
using System.Windows.Threading;
using Ralrorio.Control;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace Ralrorio.Client.View.FaShou
{
    public partial class OriginalSaleView : CommonQuoteView
    {
        private OriginalSaleViewModel ViewModel { get; set; }
        /// <summary>
        /// Offering matched by the current code; null after Clear or a failed lookup, which blocks
        /// both submission and amount calculation.
        /// </summary>
        private OriginalSaleFashouModel curFaShouModel { get; set; }

        public OriginalSaleView()
        {
            InitializeComponent();
            this.ViewModel = new OriginalSaleViewModel();
            this.DataContext = this.ViewModel;
            // The DialogMessage registration below uses this same UniqueId as its token, so only
            // messages sent with that token are shown by this view.
            this.ViewModel.UniqueId = this.UniqueId;
            Messenger.Default.Register<DialogMessage>(this, this.UniqueId, OnShowMessageBox);
            // Captured once here; OnCtrlMessage compares it with the current user's account so a
            // view built for another account does not refresh.
            this.FundAccount = CoreCache.Instance().CurrentUserInfo[SysUserInfo.FieldName.FundAccount];
            Messenger.Default.Register<CtrlMessage>(this, OnCtrlMessage);
            this.IsVisibleChanged += OnIsVisibleChanged;
        }

        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an exact length of six triggers the lookup, so "60000" or "6000001" clears the
            // name, quantity, amount and fee.
            if (textSymbol.Text.Length == 6)
            {
                this.curFaShouModel = this.ViewModel.GetFashouModelByCode(textSymbol.Text);
                if (this.curFaShouModel != null)
                {
                    this.textName.Text = this.curFaShouModel.StockName;
                    this.textNum.Focus();
                }
                else
                {
                    Clear();
                }
            }
            else
            {
                Clear();
            }
        }

        private void Clear()
        {
            this.textNum.Text = "";
            this.textName.Text = "";
            this.money.Text = "";
            this.fee.Text = "";
            this.curFaShouModel = null;
        }

        private void textSymbol_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.textNum.Focus();
                e.Handled = true;
            }
        }

        private void TextNum_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Enter in the quantity box runs the same checks as the OK button; the null
                // arguments are never read there.
                this.okButton_Click(null, null);
                e.Handled = true;
            }
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in order: offering chosen, positive integer quantity, multiple of
            // BuyUnit, amount and fee present; the first failure shows a tip and stops.
            if (this.curFaShouModel == null)
            {
                FXMessageManager.Instance().Show("请输入正确的证券代码", CoreResource.GetString("SYS_Tip"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                return;
            }
            int num;
            if (!int.TryParse(this.textNum.Text, out num))
            {
                FXMessageManager.Instance().Show("请输入正确的申购数量", CoreResource.GetString("SYS_Tip"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                return;
            }
            if (num <= 0)
            {
                FXMessageManager.Instance().Show("请输入正确的申购数量", CoreResource.GetString("SYS_Tip"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                return;
            }
            int maxAmount;
            // When BuyUnit does not parse as an integer, the multiple check is skipped. With
            // BuyUnit "100", 250 gives 250 % 100 = 50 and is rejected, while 300 passes.
            if (int.TryParse(this.curFaShouModel.BuyUnit, out maxAmount))
            {
                if (num % maxAmount != 0)
                {
                    FXMessageManager.Instance().Show("请输入正确的申购数量", CoreResource.GetString("SYS_Tip"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                    return;
                }
            }

            // money and fee are only filled by TextNum_OnTextChanged, so these checks catch an
            // IpoPrice or IpoFeeRate that did not parse.
            if (string.IsNullOrEmpty(this.money.Text))
            {
                FXMessageManager.Instance().Show("请输入正确的预交金额", CoreResource.GetString("SYS_Tip"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                return;
            }

            if (string.IsNullOrEmpty(this.fee.Text))
            {
                FXMessageManager.Instance().Show("请输入正确的预冻结费用", CoreResource.GetString("SYS_Tip"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null);
                return;
            }

            // Quantity, amount and fee are sent as the displayed strings, not as the parsed
            // numbers.
            this.ViewModel.SendRequestOriginalSaleSubmit(this.curFaShouModel.StockCode, this.curFaShouModel.StockName, this.textNum.Text, this.money.Text, this.fee.Text);
        }

        /// <summary>
        /// Shared handler for the two tab buttons: it marks the pressed one, shows its border,
        /// hides the other and sends that tab's query. Any other sender is ignored.
        /// </summary>
        private void Click(object sender, RoutedEventArgs e)
        {
            if (sender is UserButton)
            {
                UserButton btn = sender as UserButton;
                if (btn == this.buttonFaShouQuery)
                {
                    this.buttonFaShouQuery.Marked = true;
                    this.buttonApplyQuery.Marked = false;
                    this.boaderFaShouQuery.Visibility = Visibility.Visible;
                    this.boaderApplyQuery.Visibility = Visibility.Collapsed;
                    this.ViewModel.SendRequestOriginalSaleRegistInfoQuery(null);
                }
                else if (btn == this.buttonApplyQuery)
                {
                    this.buttonFaShouQuery.Marked = false;
                    this.buttonApplyQuery.Marked = true;
                    this.boaderFaShouQuery.Visibility = Visibility.Collapsed;
                    this.boaderApplyQuery.Visibility = Visibility.Visible;
                    this.ViewModel.SendRequestOriginalSaleInfoQuery(null, null);
                }
            }
        }

        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            // Both flags are checked independently; when neither tab is marked nothing is sent.
            if (this.buttonFaShouQuery.Marked)
            {
                this.ViewModel.SendRequestOriginalSaleRegistInfoQuery(null);
            }
            if (this.buttonApplyQuery.Marked)
            {
                this.ViewModel.SendRequestOriginalSaleInfoQuery(null, null);
            }
        }

        private void ButtonOperation_OnClick(object sender, RoutedEventArgs e)
        {
            // CommandParameter is one-based while DoOperation takes a zero-based list index, so
            // parameter 3 acts on index 2.
            int index = Convert.ToInt32((sender as Button).CommandParameter);
            DoOperation(index - 1);
        }

        private void ListViewApplyQuery_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // With no selection SelectedIndex is -1, which DoOperation ignores.
            DoOperation(this.listViewApplyQuery.SelectedIndex);
        }

        private void DoOperation(int index)
        {
            if (index < 0)
            {
                return;
            }
            // Statuses other than "1" and "6" fall through without sending anything.
            OriginalSaleApplyModel model = this.ViewModel.GetApplyModelByIndex(index);
            // 如果是可缴款
            if (model.ApplyStatus == "1")
            {
                // The stock name comes from the offering list; a code no longer listed there
                // is paid with an empty name.
                var fashouModel = this.ViewModel.GetFashouModelByCode(model.StockCode);
                // The payment reuses the application's total amount, balance and fee, and passes
                // an empty string as the last argument.
                this.ViewModel.SendRequestOriginalSalePay(model.Id, model.StockCode, fashouModel != null ? fashouModel.StockName : "", model.ApplyTotalAmount, model.ApplyTotalBalance, model.ApplyTotalFee, "");
            }
            // 如果是可撤销
            else if (model.ApplyStatus == "6")
            {
                this.ViewModel.SendRequestOriginalSaleCancel(model.Id);
            }
        }

        /// <summary>
        /// Recomputes amount = quantity × IpoPrice and fee = amount × IpoFeeRate to two decimals.
        /// For example, 200 at price "10.5" and rate "0.001" gives 2100.00 and 2.10.
        /// </summary>
        private void TextNum_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.curFaShouModel == null)
                return;

            int number;
            if (!int.TryParse(this.textNum.Text, out number))
            {
                // A non-integer quantity, including the empty text set by Clear, empties both
                // derived boxes.
                this.money.Text = "";
                this.fee.Text = "";
                return;
            }

            double ipo_price;
            // If the price or rate fails to parse, the boxes keep whatever they held before.
            if (!double.TryParse(this.curFaShouModel.IpoPrice, out ipo_price))
                return;

            double ipo_fee_rate;
            if (!double.TryParse(this.curFaShouModel.IpoFeeRate, out ipo_fee_rate))
                return;

            this.money.Text = (number * ipo_price).ToString("F2");
            this.fee.Text = (number * ipo_price * ipo_fee_rate).ToString("F2");
        }

        private void OnShowMessageBox(DialogMessage dlgmsg)
        {
            // Posted through SynContext, so the box opens asynchronously and the sender learns the
            // user's choice only through ProcessCallback.
            SynContext.Post(state =>
                {
                    MessageBoxResult result = FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None, null);
                    dlgmsg.ProcessCallback(result);
                }, null);
        }

        private void OnCtrlMessage(CtrlMessage message)
        {
            if (message.Type == MessageType.RefreshCurOriginalSaleQuery)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (this.FundAccount == CoreCache.Instance().CurrentUserInfo[SysUserInfo.FieldName.FundAccount])
                        {
                            this.refresh_Click(null, null);
                        }
                    });
            }
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // On the first show neither tab is marked, so the offering tab is selected and
                // queried. Later shows keep the current tab without querying again.
                if (!this.buttonFaShouQuery.Marked && !this.buttonApplyQuery.Marked)
                {
                    this.Click(this.buttonFaShouQuery, null);
                }
            }
        }
    }
}
