/*
 * Lets the user subscribe to an original-share issue and act on submitted applications, under two
 * tabs: one for issues and one for applications. Typing a six-character code looks up the issue in
 * the view model. The amount box then recomputes the total and the fee, and OK checks the inputs
 * and submits those displayed texts. Row buttons and double-clicks both go through DoOperation,
 * which pays or cancels depending on the application's status. Messenger handlers show dialogs
 * sent under this view's UniqueId and refresh the marked tab on request, while the fund account
 * captured at construction is still current.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Control;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// 原始股认购
    /// </summary>
    public partial class OriginalSaleView : CommonQuoteView
    {
        private OriginalSaleViewModel ViewModel { get; set; }
        /// <summary>
        /// Issue matched by the current code. It is null whenever the code box doesn't hold a known
        /// six-character code, and okButton_Click and TextNum_OnTextChanged both check for that.
        /// </summary>
        private OriginalSaleFashouModel curFaShouModel;

        public OriginalSaleView()
        {
            InitializeComponent();

            ViewModel = new OriginalSaleViewModel();
            DataContext = ViewModel;
            // The view model gets the same UniqueId that the DialogMessage registration below uses
            // as its token.
            ViewModel.UniqueId = UniqueId;
            
            // Dialogs are shown through SynContext.Post rather than inline, and the user's choice
            // goes back through the message's callback.
            Messenger.Default.Register<DialogMessage>(this, UniqueId, dlgmsg =>
                                                                      SynContext.Post(state =>
                                                                                          {
                                                                                              MessageBoxResult result = FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None);
                                                                                              dlgmsg.ProcessCallback(result);
                                                                                          }, null));

            // Captured once here so later refresh requests can be ignored after the logged-in
            // account changes.
            FundAccount = CoreCache.Instance().CurrentUserInfo[CommQueryKeyConst.FUNDACCOUNT];

            Messenger.Default.Register<CtrlMessage>(this, message =>
            {
                if (message.Type == MessageType.RefreshCurOriginalSaleQuery)
                {
                    // The request may arrive off the UI thread, and refresh_Click reads button
                    // state and the view model, so it runs on the UI thread.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        if (FundAccount == CoreCache.Instance().CurrentUserInfo[CommQueryKeyConst.FUNDACCOUNT])
                        {
                            refresh_Click(null, null);
                        }
                    });
                }
            });
            IsVisibleChanged += (sender, e) =>
            {
                if ((bool) e.NewValue)//当隐藏变为显示时
                {
                    // Only when no tab is marked, in practice the first time the view appears, is
                    // the issue tab opened and loaded. Later shows keep whichever tab was chosen
                    // and don't reload it.
                    if (!buttonFaShouQuery.Marked && !buttonApplyQuery.Marked)
                    {
                        // The button is passed as sender because Click chooses the tab by
                        // comparing sender.
                        Click(buttonFaShouQuery, null);
                    }
                }
            };
        }

        /// <summary>
        /// 股票代码修改事件
        /// </summary>
        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A lookup is tried only at exactly six characters. Any other length, or an unknown
            // code, empties the dependent boxes.
            if (textSymbol.Text.Length == 6)
            {
                curFaShouModel = ViewModel.GetFashouModelByCode(textSymbol.Text);
                if (curFaShouModel != null)
                {
                    textName.Text = curFaShouModel.StockName;
                    textNum.Focus();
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
            // Setting textNum raises TextNum_OnTextChanged while curFaShouModel is still set, and
            // the failed parse there also empties money and fee.
            textNum.Text = "";
            textName.Text = "";
            money.Text = "";
            fee.Text = "";
            curFaShouModel = null;
        }

        /// <summary>
        /// 代码输入框按键事件
        /// </summary>
        private void textSymbol_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                textNum.Focus();
                e.Handled = true;
            }
        }

        private void TextNum_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                okButton_Click(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 申请事件
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            if (curFaShouModel == null)
            {
                FXMessageManager.Instance().Show("请填写有效的股票代码！", CoreResource.GetString("ResAppName_Title_Warning"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            int amount;
            if (!int.TryParse(textNum.Text, out amount))
            {
                FXMessageManager.Instance().Show("请填写有效的申请数量！", CoreResource.GetString("ResAppName_Title_Warning"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            if (amount <= 0)
            {
                FXMessageManager.Instance().Show("请填写有效的申请数量！", CoreResource.GetString("ResAppName_Title_Warning"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            int unit;
            // The multiple check applies only when BuyUnit parses. For example, 1500 with a unit
            // of 1000 leaves 500 and is rejected, while 2000 passes.
            if (int.TryParse(curFaShouModel.BuyUnit, out unit))
            {
                if (amount % unit != 0)
                {
                    FXMessageManager.Instance().Show("请填写发行单位的整数倍！", CoreResource.GetString("ResAppName_Title_Warning"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                    return;
                }
            }
            // Money and fee hold the two-decimal texts that TextNum_OnTextChanged wrote, and those
            // rounded strings are what get submitted.
            if (string.IsNullOrEmpty(money.Text))
            {
                FXMessageManager.Instance().Show("申请总金额不能为空！", CoreResource.GetString("ResAppName_Title_Warning"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            if (string.IsNullOrEmpty(fee.Text))
            {
                FXMessageManager.Instance().Show("申请总金手续费不能为空！", CoreResource.GetString("ResAppName_Title_Warning"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            ViewModel.SendRequestOriginalSaleSubmit(curFaShouModel.StockCode, curFaShouModel.StockName, textNum.Text, money.Text, fee.Text);
        }

        /// <summary>
        /// 标题按钮切换事件
        /// </summary>
        private void Click(object sender, RoutedEventArgs e)
        {
            UserButton btn = sender as UserButton;
            // Each branch marks one tab, shows its panel and reloads its list. A sender that is
            // neither button changes nothing.
            if (btn == buttonFaShouQuery)
            {
                buttonFaShouQuery.Marked = true;
                buttonApplyQuery.Marked = false;
                boaderFaShouQuery.Visibility = Visibility.Visible;
                boaderApplyQuery.Visibility = Visibility.Collapsed;
                ViewModel.SendRequestOriginalSaleRegistInfoQuery(null);
            }
            else if (btn == buttonApplyQuery)
            {
                buttonFaShouQuery.Marked = false;
                buttonApplyQuery.Marked = true;
                boaderFaShouQuery.Visibility = Visibility.Collapsed;
                boaderApplyQuery.Visibility = Visibility.Visible;
                ViewModel.SendRequestOriginalSaleInfoQuery(null, null);
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            // Only the marked tab's list is reloaded. Click keeps at most one of the two marked.
            if (buttonFaShouQuery.Marked)
            {
                ViewModel.SendRequestOriginalSaleRegistInfoQuery(null);
            }
            if (buttonApplyQuery.Marked)
            {
                ViewModel.SendRequestOriginalSaleInfoQuery(null, null);
            }
        }

        /// <summary>
        /// 申购复合操作
        /// </summary>
        private void ButtonOperation_OnClick(object sender, RoutedEventArgs e)
        {
            // CommandParameter is the row's 1-based Index, its load position; DoOperation expects
            // the 0-based position in ApplyItemCollection, which a header sort leaves in load order.
            int index = Convert.ToInt32((sender as Button).CommandParameter);
            DoOperation(index - 1);
        }

        /// <summary>
        /// 双击执行操作
        /// </summary>
        private void ListViewApplyQuery_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The picked row (SelectedItem) is passed as its position in ApplyItemCollection, not
            // as SelectedIndex, which counts in the sorted view. With nothing selected IndexOf
            // gives -1, and DoOperation ignores that.
            DoOperation(ViewModel.ApplyItemCollection.IndexOf(listViewApplyQuery.SelectedItem as OriginalSaleApplyModel));
        }

        private void DoOperation(int index)
        {
            // A negative index means no row, for example IndexOf on a missing selection.
            if (index < 0)
            {
                return;
            }
            OriginalSaleApplyModel applyModel = ViewModel.GetApplyModelByIndex(index);
            // Only two statuses lead to an action. A numbered application is paid and a submitted
            // one is cancelled, and any other status is ignored.
            if (applyModel.ApplyStatus == CommResources.Global_OriginalSaleApplyStatus_InitiationPriced)//已配号
            {
                OriginalSaleFashouModel fashouModel = ViewModel.GetFashouModelByCode(applyModel.StockCode);
                // The name comes from the issue list and is sent empty when the code is no longer
                // listed there.
                ViewModel.SendRequestOriginalSalePay(applyModel.Id, applyModel.StockCode, fashouModel != null ? fashouModel.StockName : "", applyModel.ApplyTotalAmount, applyModel.ApplyTotalBalance, applyModel.ApplyTotalFee, "");
            }
            else if (applyModel.ApplyStatus == CommResources.Global_OriginalSaleApplyStatus_Submit)//已申报
            {
                ViewModel.SendRequestOriginalSaleCancel(applyModel.Id);
            }
        }


        private void TextNum_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Without a matched issue there is no price, so the boxes are left alone.
            if (curFaShouModel == null)
            {
                return;
            }
            int amount;
            if (!int.TryParse(textNum.Text, out amount))
            {
                money.Text = "";
                fee.Text = "";
                return;
            }
            double price;
            // If the price or rate doesn't parse, money and fee keep whatever text they had.
            if (!double.TryParse(curFaShouModel.IpoPrice, out price))
            {
                return;
            }
            double rate;
            if (!double.TryParse(curFaShouModel.IpoFeeRate, out rate))
            {
                return;
            }
            // For example, 1000 shares at price 5.5 with rate 0.003 give 5500.00 and a fee of
            // 16.50.
            money.Text = (amount * price).ToString("0.00");
            fee.Text = (amount * price * rate).ToString("0.00");
        }
    }
}
