/*
 * A status bar showing connection indicators, a clock, index quote boxes and account menus, all
 * updated by callers through its public methods. SetConnStatus swaps a green or red image and
 * tooltip for each connection type, SetTime writes the clock, and SetLockViewShow hides or shows
 * the account menu items. SetText fills one index box from a tick and its security, and stores the
 * security code in the box's Tag. A later double-click reads that Tag to send a ForwardTrend
 * message. The index boxes start hidden and appear only once SetText fills them.
 */
using Ralrorio.Base.BaseCtrl;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.ResKeys;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Quote.Core;
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralrorio.Client.View.Status
{
    /// <summary>
    /// Interaction logic for StatusBar.xaml
    /// </summary>
    public partial class StatusBar : CommonQuoteView
    {
        public StatusBar()
        {
            InitializeComponent();
            // SetText never changes the foreground of the total amount block it is given, so this
            // colour is the only one it gets.
            totalAmount.Foreground = DrawingColors.GetBrush(DrawingColors.QuoteValueYellow);
            IndexBorder.Visibility = Visibility.Hidden;
            IndexBorder1.Visibility = Visibility.Hidden;
            // Without the TradeFlag setting the account area is hidden, and nothing in this class
            // makes it visible again.
            if (!Properties.Settings.Default.TradeFlag)
            {
                AccountGrid.Visibility = Visibility.Hidden;
            }
        }

        public override void GotTick(Tick tick, bool isAutoPush)
        {

        }

        /// <summary>
        /// A new price of zero is treated as missing: the price, change and percent fields then
        /// show resource placeholder strings in the neutral colour. For example, a new price of
        /// 10.5 against a previous close of 10 gives a change of 0.5 and a ratio of 0.05 passed to
        /// FormatPercent, all shown in red.
        /// </summary>
        private void SetText(TextBlock indexNameText, TextBlock newPriceText, TextBlock riseFallText, TextBlock increaseText, TextBlock totalAmountText, Tick tick, Security security, Border border)
        {
            border.Visibility = Visibility.Visible;
            // Border_MouseLeftButtonDown reads the security code back from this Tag on a
            // double-click.
            border.Tag = security.Code;
            indexNameText.Text = security.StockName;

            newPriceText.Text = Math.Abs(tick.NewPrice) > 0 ? CommonUtil.FormatPrice(tick.NewPrice) : KeyTable.GetQuoteResStrValueByKey(KeyTable.TickNewPrice);

            riseFallText.Text = Math.Abs(tick.NewPrice) > 0 ? CommonUtil.FormatPrice(tick.NewPrice - security.PrevClose) : KeyTable.GetQuoteResStrValueByKey(KeyTable.TickRiseFall);
            increaseText.Text = Math.Abs(tick.NewPrice) > 0 ? CommonUtil.FormatPercent((tick.NewPrice - security.PrevClose) / security.PrevClose) : KeyTable.GetQuoteResStrValueByKey(KeyTable.TickIncrease);

            if (Math.Abs(tick.NewPrice) > 0)
            {
                SetColor(newPriceText, tick.NewPrice, security.PrevClose);
                SetColor(riseFallText, tick.NewPrice, security.PrevClose);
                SetColor(increaseText, tick.NewPrice, security.PrevClose);
            }
            else
            {
                newPriceText.Foreground = DrawingColors.GetBrush(DrawingColors.QuoteValue);
                riseFallText.Foreground = DrawingColors.GetBrush(DrawingColors.QuoteValue);
                increaseText.Foreground = DrawingColors.GetBrush(DrawingColors.QuoteValue);
            }
            // The total amount is written whether or not a price is present, unlike the three
            // fields above.
            totalAmountText.Text = QuoteUtil.GetTotalMoney(tick.TotalAmount, 1, KeyTable.GetQuoteResStrValueByKey(KeyTable.TickNewPrice), 0);
        }

        /// <summary>
        /// Above the reference gives red, below gives green, and equal gives the neutral quote
        /// colour. For example, 9.8 against a previous close of 10 turns green.
        /// </summary>
        private void SetColor(TextBlock block, double value, double reference)
        {
            if (value > reference)
            {
                block.Foreground = DrawingColors.GetBrush(DrawingColors.QuoteValueRed);
            }
            else if (value < reference)
            {
                block.Foreground = DrawingColors.GetBrush(DrawingColors.QuoteValueGreen);
            }
            else
            {

                block.Foreground = DrawingColors.GetBrush(DrawingColors.QuoteValue);
            }
        }
        public void SetTime(DateTime dateTime)
        {
            // ToLongTimeString formats the time with the current culture's long time pattern.
            CurrentTime.Text = dateTime.ToLongTimeString();
        }


        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = sender as Border;
            // Only a double-click navigates; the symbol sent is the security code that SetText
            // stored in the Tag.
            if (e.ClickCount == 2)
            {
                MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField { Symbol = (string)border.Tag }));
            }
        }
        public void SetConnStatus(ConnType connType, ConnStatus connStatus)
        {
            // Each connection type has its own image and tooltip. ConnQuote changes nothing here,
            // and any status other than Connected or DisConnected leaves the current indicator as
            // it is.
            switch (connType)
            {
                case ConnType.ConnQuote:
                    break;
                case ConnType.ConnQuoteSp:
                    if (connStatus == ConnStatus.Connected)
                    {
                        // The green and red images are looked up by key in this control's own
                        // resources.
                        imageQuoteSp.Source = (System.Windows.Media.ImageSource)Resources["greenImage"];
                        toolTipQuoteSp.Content = CoreResource.GetString(CoreResource.ConnectTip);
                    }
                    else if (connStatus == ConnStatus.DisConnected)
                    {
                        imageQuoteSp.Source = (System.Windows.Media.ImageSource)Resources["redImage"];
                        toolTipQuoteSp.Content = CoreResource.GetString(CoreResource.DisConnectTip);
                    }
                    break;
                case ConnType.ConnTrade:
                    if (connStatus == ConnStatus.Connected)
                    {
                        imageTrade.Source = (System.Windows.Media.ImageSource)Resources["greenImage"];
                        toolTipTrade.Content = CoreResource.GetString(CoreResource.TradeConnectTip);
                    }
                    else if (connStatus == ConnStatus.DisConnected)
                    {
                        imageTrade.Source = (System.Windows.Media.ImageSource)Resources["redImage"];
                        toolTipTrade.Content = CoreResource.GetString(CoreResource.TradeDisConnectTip);
                    }
                    break;
                case ConnType.ConnCommon:
                    if (connStatus == ConnStatus.Connected)
                    {
                        imageCommon.Source = (System.Windows.Media.ImageSource)Resources["greenImage"];
                        toolTipCommon.Content = CoreResource.GetString(CoreResource.CommonConnectTip);
                    }
                    else if (connStatus == ConnStatus.DisConnected)
                    {
                        imageCommon.Source = (System.Windows.Media.ImageSource)Resources["redImage"];
                        toolTipCommon.Content = CoreResource.GetString(CoreResource.CommonDisConnectTip);
                    }
                    break;
                default:
                    break;
            }
        }

        private void ImageBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The site settings dialog is modal and owned by the main window, so it stays above
            // that window and this call returns only after it closes.
            SiteSet siteset = new SiteSet();
            siteset.Owner = Application.Current.MainWindow;
            siteset.ShowDialog();
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            // The trade panel is collapsed only when the current user info has no entry for the
            // trade tab key.
            if (!CoreCache.Instance().CurrentUserInfo.ContainsKey(KeyTable.TabKeyTrade))
            {
                MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CollapseTrade, null));
            }
        }

        public void SetLockViewShow(bool show)
        {
            // Lock mode both disables and hides the two account menu items, so they cannot be
            // reached. Hidden items still keep their layout space. Unlocking restores both the
            // enabled state and the visibility.
            if (show)
            {
                MenuAccount.IsEnabled = false;
                MenuManyAccount.IsEnabled = false;
                MenuAccount.Visibility = Visibility.Hidden;
                MenuManyAccount.Visibility = Visibility.Hidden;
            }
            else
            {
                MenuAccount.IsEnabled = true;
                MenuManyAccount.IsEnabled = true;
                MenuAccount.Visibility = Visibility.Visible;
                MenuManyAccount.Visibility = Visibility.Visible;
            }
        }
    }
}
