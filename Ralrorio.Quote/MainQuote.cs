/*
 * Builds its view in code: a title TextBlock and a ListView bound to the cached products, with
 * ShowView choosing which one becomes Content. Each GotTick from QuoteComm queues a Refresh on the
 * control's dispatcher. Refresh rebinds the list when the cache holds a new product dictionary and
 * otherwise only re-reads the rows. Nothing filters the list by market: the market name only
 * changes the title.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Quote.Core;

namespace Ralrorio.Quote
{
    /// <summary>
    /// 主窗口的行情区：在行情报价、大盘指数、自选与分时走势之间切换。
    /// 行情报价列出行情缓存中的商品及其最新行情，随行情刷新；选中一行发送该商品（Messenger&lt;Security&gt;），
    /// 双击一行发送闪电交易（MessageType.FlashTrade）。其余视图只显示其名称。
    /// 主窗口可把别的报表（如众筹报表）设为 Content 放在行情区，转到这里的视图时换回。
    /// </summary>
    public class MainQuote : UserControl
    {
        /// <summary>
        /// Shared by every view; ShowView changes only its Text and whether it sits above the list
        /// or alone.
        /// </summary>
        private readonly TextBlock title = new TextBlock
        {
            Margin = new Thickness(8),
            HorizontalAlignment = HorizontalAlignment.Center,
            VerticalAlignment = VerticalAlignment.Center
        };

        private readonly ListView list = new ListView();
        private readonly DockPanel root = new DockPanel();

        private bool viewQuote;
        /// <summary>
        /// The product dictionary last bound to the list, compared by reference in Refresh. It is
        /// null until the first Refresh, so the first call always binds.
        /// </summary>
        private Dictionary<string, Security> shown;

        public MainQuote()
        {
            var columns = new GridView();
            AddColumn(columns, "代码", "Code");
            AddColumn(columns, "名称", "StockName");
            // Dotted paths read through each product's CurrentTick when a row is generated;
            // Refresh makes the list read them again after a push.
            AddColumn(columns, "最新价", "CurrentTick.NewPrice");
            AddColumn(columns, "开盘价", "CurrentTick.Open");
            AddColumn(columns, "最高价", "CurrentTick.MaxPrice");
            AddColumn(columns, "最低价", "CurrentTick.MinPrice");
            AddColumn(columns, "昨收价", "PrevClose");
            AddColumn(columns, "成交金额", "CurrentTick.TotalAmount");
            list.View = columns;
            // Clearing the selection gives a null SelectedItem, which sends nothing.
            list.SelectionChanged += (sender, e) =>
            {
                var security = list.SelectedItem as Security;
                if (security != null)
                    Messenger.Default.Send(security);
            };
            // A double-click always asks for a buy ticket for the selected product. Because it
            // reads the selection rather than the clicked point, a double-click below the rows
            // still acts on the last selected product.
            list.MouseDoubleClick += (sender, e) =>
            {
                var security = list.SelectedItem as Security;
                if (security != null)
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.FlashTrade, new FlashTradeField { Direction = BuyOrSell.Buy, Symbol = security.Code }));
            };
            DockPanel.SetDock(title, Dock.Top);
            // Ticks arrive on the connection's thread; the list is refreshed on its own.
            QuoteComm.Instance().GotTick += (tick, isAutoPush) => Dispatcher.BeginInvoke(new Action(Refresh));
            // Starts on the quote list with the plain title.
            OnForwardQuoteMarket(string.Empty);
        }

        /// <summary>
        /// 当前视图是否为行情报价列表。
        /// </summary>
        public bool IsVisibleViewQuote()
        {
            return viewQuote;
        }

        /// <summary>
        /// 转到某一市场的行情报价列表。
        /// </summary>
        /// <param name="market">市场名称</param>
        public void OnForwardQuoteMarket(string market)
        {
            // Example: null or "" gives "行情报价", and market "M" gives "行情报价 - M".
            ShowView(true, string.IsNullOrEmpty(market) ? "行情报价" : "行情报价 - " + market);
        }

        /// <summary>
        /// 转到大盘指数。
        /// </summary>
        public void OnForwardIndex()
        {
            ShowView(false, "大盘指数");
        }

        /// <summary>
        /// 转到自选。
        /// </summary>
        public void OnForwardPortfolio()
        {
            ShowView(false, "自选");
        }

        /// <summary>
        /// 转到某一商品的分时走势。
        /// </summary>
        /// <param name="symbol">商品代码</param>
        public void OnForwardTrend(string symbol)
        {
            ShowView(false, "分时走势 - " + symbol);
        }

        private void ShowView(bool quote, string name)
        {
            viewQuote = quote;
            title.Text = name;
            // The title stands above the list in the quote view and alone in the others.
            Content = null;
            // Clearing Content detaches title when it was shown alone, and clearing root detaches
            // it from the panel. Title therefore has no parent when it is added again; WPF throws
            // if an element already has a logical parent.
            root.Children.Clear();
            if (quote)
            {
                root.Children.Add(title);
                root.Children.Add(list);
            }
            Content = quote ? (UIElement)root : title;
        }

        private void Refresh()
        {
            // A new product list replaces the cache's dictionary; ticks only replace each product's tick.
            var securities = QuoteCacheInstance.Instance().AllSecurities;
            // Update installs a new dictionary for each product list, so a changed reference means
            // rebind and the same reference means only the ticks changed.
            if (shown != securities)
            {
                shown = securities;
                list.ItemsSource = securities.Values;
            }
            else
            {
                // Items.Refresh regenerates the rows, so the CurrentTick binding paths are
                // evaluated again.
                list.Items.Refresh();
            }
        }

        private static void AddColumn(GridView columns, string header, string path)
        {
            columns.Columns.Add(new GridViewColumn { Header = header, DisplayMemberBinding = new Binding(path) });
        }
    }
}
