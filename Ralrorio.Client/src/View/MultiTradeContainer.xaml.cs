/*
 * Hosts several trade panels stacked in one panel, each tagged with a key and added hidden, and
 * tracks one of them as the current, visible panel. The same key is matched against the
 * FundAccount of open FlashOrderSp and FloatOrderSp windows. Switching panels shows that account's
 * floating order windows and hides the rest, and removing a panel closes them. Quick-trade
 * requests go to the current panel only, and the lock view toggles a shared trade-locked flag in
 * CoreCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ralrorio.Client.View.OrderSp;
using Ralrorio.Base.Common;
using CacheInstance = Ralrorio.Quote.Core.QuoteCacheInstance;
using GalaSoft.MvvmLight.Messaging;
using System.Runtime.CompilerServices;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;

namespace Ralrorio.Client.View
{
    /// <summary>
    /// MultiTradeContainer.xaml 的交互逻辑
    /// </summary>
    public partial class MultiTradeContainer : UserControl
    {
        public MultiTradeContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until SetCurTradeContainer picks a panel, and reset to null when that panel is
        /// removed; QuickTrade does nothing while it is null.
        /// </summary>
        private TradeContainer curTradeContainer;      //当前正在操作的容器;

        /// <summary>
        /// 当前正要操作的窗体
        /// </summary>
        /// 说明：几个容器是重叠的，总是有一个被选中的，点哪个，就把哪个设为CurTradeContainer
        public TradeContainer CurTradeContainer
        {
            get { return curTradeContainer; }
            set { curTradeContainer = value; }
        }

        /// <summary>
        /// 添加交易窗体
        /// </summary>
        /// <param name="key"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddTradeContainer(string key, string tradeType, bool canForwardQuoteList)
        {
            // New panels start hidden, so adding one does not change which panel is shown; callers
            // then use SetCurTradeContainer with the same key to make it visible.
            var tempTradeContainer = new TradeContainer()
            {
                TradeType = tradeType,
                CanForwardQuoteList = canForwardQuoteList,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                Tag = key,
                Visibility = Visibility.Hidden
            };
            this.tradeStackPanel.Children.Add(tempTradeContainer);
        }

        /// <summary>
        /// 移除交易窗体
        /// </summary>
        /// <param name="key"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveTradeContainer(string key)
        {
            // Floating order windows for this key are closed first, so they do not stay open after
            // their panel is gone.
            CloseFloatFlashWindow(key);

            for (int i = 0; i < this.tradeStackPanel.Children.Count; i++)
            {
                var control = (System.Windows.Controls.Control)this.tradeStackPanel.Children[i];
                if (control is TradeContainer && control.Tag != null && key.Equals(control.Tag))
                {
                    var tradeContainer = control as TradeContainer;
                    // Each CommonQuoteView inside the panel, and its DataContext, is unregistered
                    // from the default Messenger, so broadcast messages stop reaching views that
                    // are no longer shown.
                    foreach (var item in VisualFindHelper.FindLogicalChildren<CommonQuoteView>(tradeContainer))
                    {
                        Messenger.Default.Unregister(item);
                        if (item.DataContext != null)
                        {
                            Messenger.Default.Unregister(item.DataContext);
                        }
                    }
                    this.tradeStackPanel.Children.Remove(control);

                    // Clearing the current panel keeps QuickTrade and later switches from acting
                    // on, or hiding, a removed panel.
                    if (this.curTradeContainer == control)
                    {
                        this.curTradeContainer = null;
                    }
                }
            }
        }

        /// <summary>
        /// 是否是准备关闭的
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean IsClearAll()
        {
            if (this.tradeStackPanel.Children.Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否含有交易窗体
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean IsContainTradeContainer(string key)
        {
            // key.Equals(Tag) matches only when Tag is a string with the same characters, as set
            // by AddTradeContainer.
            return this.tradeStackPanel.Children
                .OfType<TradeContainer>()
                .Any(c => c.Tag != null && key.Equals(c.Tag));
        }

        /// <summary>
        /// 设置当前交易接口
        /// </summary>
        /// <param name="key"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCurTradeContainer(string key = "")
        {
            // With no key, the first child panel becomes current, for example after the current
            // one was removed; nothing happens when the panel list is empty.
            if (string.IsNullOrEmpty(key))
            {
                if (this.tradeStackPanel.Children.Count > 0)
                {
                    var flag = (TradeContainer)this.tradeStackPanel.Children[0];
                    if (this.CurTradeContainer != null)
                        this.CurTradeContainer.Visibility = Visibility.Hidden;
                    this.CurTradeContainer = flag;
                    this.CurTradeContainer.Visibility = Visibility.Visible;
                    DoFloatFlashWindow((string)this.CurTradeContainer.Tag);
                }
            }
            else
            {
                // The previous panel is hidden only when a matching panel is found; with an
                // unknown key, the current panel and the floating windows stay as they are.
                foreach (var child in this.tradeStackPanel.Children)
                {
                    if (child is TradeContainer)
                    {
                        var trade = child as TradeContainer;
                        if (trade.Tag != null && key.Equals(trade.Tag))
                        {
                            if (this.CurTradeContainer != null)
                                this.CurTradeContainer.Visibility = Visibility.Hidden;
                            this.CurTradeContainer = trade;
                            this.CurTradeContainer.Visibility = Visibility.Visible;
                            DoFloatFlashWindow(key);
                            // The search stops at the first match, so only one panel per key is
                            // ever shown.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 显示悬浮窗口
        /// </summary>
        /// <param name="fundAccount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoFloatFlashWindow(string fundAccount)
        {
            // Each floating order window is shown when its FundAccount equals the given key and
            // hidden otherwise, so only the current account's windows stay visible.
            foreach (var fp in Application.Current.Windows.OfType<FlashOrderSp>())
            {
                if (fp.FundAccount == fundAccount)
                {
                    fp.Show();
                }
                else
                {
                    fp.Hide();
                }
            }
            foreach (var fp in Application.Current.Windows.OfType<FloatOrderSp>())
            {
                if (fp.FundAccount == fundAccount)
                {
                    fp.Show();
                }
                else
                {
                    fp.Hide();
                }
            }
        }

        /// <summary>
        /// 关闭悬浮窗口
        /// </summary>
        /// <param name="fundAccount"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseFloatFlashWindow(string fundAccount)
        {
            // Unlike DoFloatFlashWindow, windows of other accounts are left untouched here.
            foreach (var fp in Application.Current.Windows.OfType<FlashOrderSp>())
            {
                if (fp.FundAccount == fundAccount)
                {
                    fp.Close();
                }
            }
            foreach (var fp in Application.Current.Windows.OfType<FloatOrderSp>())
            {
                if (fp.FundAccount == fundAccount)
                {
                    fp.Close();
                }
            }
        }

        /// <summary>
        /// 快速下单
        /// </summary>
        /// <param name="field"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void QuickTrade(QuickTradeField field)
        {
            // The trade is forwarded only when a panel is current and the symbol exists in the
            // quote cache's AllSecurities; otherwise the request is dropped silently. The trade
            // tab is selected first so that the order entry view receiving the values is the one
            // on screen.
            if (this.CurTradeContainer != null && CacheInstance.Instance().AllSecurities.ContainsKey(field.Symbol))
            {
                this.CurTradeContainer.TabControlTrade.SelectedItem = this.CurTradeContainer.TabItemTrade;
                this.CurTradeContainer.OrderInsertView.QuickTrade(field);
            }
        }

        #region 交易锁

        /// <summary>
        /// 设置交易面板的加载效果
        /// </summary>
        /// <param name="show"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetLockViewShow(bool show)
        {
            if (show)
            {
                this.TradeLockView.Visibility = Visibility.Visible;
                // The shared CoreCache flag is set together with the lock view's visibility, so
                // both report the same locked state.
                Client.Core.CoreCache.Instance().IsTradeLocked = true;
            }
            else
            {
                this.TradeLockView.Visibility = Visibility.Collapsed;
                Client.Core.CoreCache.Instance().IsTradeLocked = false;
            }
            // The lock view itself is told the new state after the flag is updated.
            this.TradeLockView.SetLockViewShow(show);
        }
        #endregion
    }
}
