/*
 * Status bar that shows live quotes for up to two index securities, connection icons for three
 * servers, the current time and account menu items. Index ticks arrive through GotTick, are
 * matched by code against the first two entries of the cached index list, and fill one of two
 * text-and-border groups via SetText and SetColor. Each index border stays hidden until its first
 * matching tick, which also stores the security code that a double-click sends as a trend request.
 * Other public members are called from outside to update the time, connection state and menu lock.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Quote.Core;

namespace Ralrorio.Client.View.Status
{
    /// <summary>
    /// StatusBar.xaml 的交互逻辑
    /// </summary>
    public partial class StatusBar : CommonQuoteView
    {
        public StatusBar()
        {
            InitializeComponent();

            // Only the first index's amount text is set yellow here; the second amount text is not
            // recolored.
            totalAmount.Foreground = DrawingColors.GetBrush(DrawingColors.QuoteValueYellow);
            // Both index groups stay hidden until SetText receives a matching tick for them.
            IndexBorder.Visibility = Visibility.Hidden;
            IndexBorder1.Visibility = Visibility.Hidden;

            //设置交易栏的隐藏要在初始化和窗口显现之间设置，因为有时交易栏不显示是放在了xml中设置

            if (!Properties.Settings.Default.TradeFlag)
            {
                AccountGrid.Visibility = Visibility.Hidden;
            }
        }

        public override void GotTick(Tick tick, bool isAutoPush)
        {
            // Updates are queued through SynContext rather than touching the controls directly in
            // the caller.
            SynContext.Post(state =>
            {
                // Ticks for any other code type are ignored.
                if (tick.CodeType == (ushort)CodeType.Index)
                {
                    Security security = QuoteCacheInstance.Instance().GetSecurity(tick.Code);
                    //暂时只考虑两个沪深的指数
                    if ((security != null) && QuoteCacheInstance.Instance().InitLinkedSecurities.ContainsKey((ushort)CodeType.Index))
                    {
                        // Only the first two nodes of the index list get a display slot; a tick
                        // for a third index matches neither and changes nothing.
                        LinkedListNode<Security> firstSecurity = QuoteCacheInstance.Instance().InitLinkedSecurities[(ushort)CodeType.Index].First;
                        // With a one-item list Next is null, so the second group stays hidden.
                        LinkedListNode<Security> secondSecurity = firstSecurity != null ? firstSecurity.Next : null;

                        if (firstSecurity != null)
                        {
                            if (tick.Code == firstSecurity.Value.Code)
                            {
                                SetText(IndexName, newPrice, riseFall, increase, totalAmount, tick, security, IndexBorder);
                            }
                        }
                        if (secondSecurity != null)
                        {
                            if (tick.Code == secondSecurity.Value.Code)
                            {
                                SetText(IndexName1, newPrice1, riseFall1, increase1, totalAmount1, tick, security, IndexBorder1);
                            }
                        }
                    }
                }
            }, tick);
        }

        /// <summary>
        /// Fills one index group from a tick; a NewPrice of zero is treated as no trade yet and
        /// shows "--" in neutral color for price, change and percent. Example: NewPrice 3050 with
        /// PrevClose 3000 gives change 50 and percent 50 / 3000, about 0.0167 before FormatPercent,
        /// all shown red.
        /// </summary>
        private void SetText(TextBlock indexNameText, TextBlock newPriceText, TextBlock riseFallText, TextBlock increaseText, TextBlock totalAmountText, Tick tick, Security security, Border border)
        {
            border.Visibility = Visibility.Visible;
            // The Tag is read back by Border_MouseLeftButtonDown as the symbol to open.
            border.Tag = security.Code;
            indexNameText.Text = security.StockName;

            newPriceText.Text = Math.Abs(tick.NewPrice) > 0 ? CommonUtil.FormatPrice(tick.NewPrice) : "--";
            riseFallText.Text = Math.Abs(tick.NewPrice) > 0 ? CommonUtil.FormatPrice(tick.NewPrice - security.PrevClose) : "--";
            increaseText.Text = Math.Abs(tick.NewPrice) > 0 ? CommonUtil.FormatPercent((tick.NewPrice - security.PrevClose) / security.PrevClose) : "--";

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
            // The amount is converted to double and formatted with the unit digit setting, with
            // "--" as the fallback text.
            totalAmountText.Text = QuoteUtil.GetTotalMoney((double)tick.TotalAmount, (int)DigitUnit.Unit, "--");
        }

        /// <summary>
        /// Red when value is above the reference, green below, neutral when equal; SetText passes
        /// the previous close as reference.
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

        /// <summary>
        /// 设置当前时间
        /// </summary>
        public void SetTime(DateTime dateTime)
        {
            // Uses the current culture's long time pattern.
            CurrentTime.Text = dateTime.ToLongTimeString();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var border = sender as Border;
            // Single clicks are ignored; only a double-click sends the trend request, using the
            // code stored in Tag by SetText.
            if (e.ClickCount == 2)
            {
                CtrlMessage msg = CtrlMessage.CreateMessage(MessageType.ForwardTrend, new SymbolField() { Symbol = (string)border.Tag });

                MessageCenter.Instance().GotMessage(msg);
            }
        }

        /// <summary>
        /// 设置服务器连接状态图片
        /// </summary>
        public void SetConnStatus(ConnType connType, ConnStatus connStatus)
        {
            // Each connection type owns one icon and tooltip; states other than Connected and
            // DisConnected, and types other than these three, leave the display unchanged.
            switch (connType)
            {
                case ConnType.ConnQuoteSp:
                    if (connStatus == ConnStatus.Connected)
                    {
                        imageQuoteSp.Source = Resources["connIcon"] as ImageSource;
                        toolTipQuoteSp.Content = CoreResource.GetString(CoreResource.QUOTESP_CONNECTED);
                    }
                    else if (connStatus == ConnStatus.DisConnected)
                    {
                        imageQuoteSp.Source = Resources["disConnIcon"] as ImageSource;
                        toolTipQuoteSp.Content = CoreResource.GetString(CoreResource.QUOTESP_DISCONNECTED);
                    }
                    break;
                case ConnType.ConnTrade:
                    if (connStatus == ConnStatus.Connected)
                    {
                        imageTrade.Source = Resources["connIcon"] as ImageSource;
                        toolTipTrade.Content = CoreResource.GetString(CoreResource.CDM_CONNECTED);
                    }
                    else if (connStatus == ConnStatus.DisConnected)
                    {
                        imageTrade.Source = Resources["disConnIcon"] as ImageSource;
                        toolTipTrade.Content = CoreResource.GetString(CoreResource.CDM_DISCONNECTED);
                    }
                    break;
                case ConnType.ConnCommon:
                    if (connStatus == ConnStatus.Connected)
                    {
                        imageCommon.Source = Resources["connIcon"] as ImageSource;
                        toolTipCommon.Content = CoreResource.GetString(CoreResource.COMM_CONNECTED);
                    }
                    else if (connStatus == ConnStatus.DisConnected)
                    {
                        imageCommon.Source = Resources["disConnIcon"] as ImageSource;
                        toolTipCommon.Content = CoreResource.GetString(CoreResource.COMM_DISCONNECTED);
                    }
                    break;
            }
        }

        private void ImageBorder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SiteSet siteSetWindow = new SiteSet()
            {
                Owner = Application.Current.MainWindow
            };
            // ShowDialog blocks until the site settings window closes; setting the main window as
            // owner keeps the dialog tied to it.
            siteSetWindow.ShowDialog();
        }

        private void MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            // The collapse request is sent only when the current user info has no FDMType entry;
            // otherwise the click does nothing.
            if (!CoreCache.Instance().CurrentUserInfo.ContainsKey("FDMType"))
            {
                CtrlMessage msg = CtrlMessage.CreateMessage(MessageType.CollapseTrade, null);
                MessageCenter.Instance().GotMessage(msg);
            }
        }

        /// <summary>
        /// Passing true both disables and hides the two account menu items so they cannot be
        /// invoked; false restores both.
        /// </summary>
        public void SetLockViewShow(bool show)
        {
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
