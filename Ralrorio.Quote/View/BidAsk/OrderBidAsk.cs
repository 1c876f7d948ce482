/*
 * Draws a ten-row price ladder into a three-column Grid, rebuilding every cell each time Init
 * runs. Loaded subscribes to QuoteComm.GotTick and redraws; Unloaded unsubscribes, so a control
 * that is not shown stops following ticks. Each tick is marshalled to the dispatcher and redraws
 * from the cached product only when it matches the related code. Clicks on a price or volume cell
 * raise this control's events with the values captured when that row was drawn.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Common;
using Ralrorio.Quote.Core;

namespace Ralrorio.Quote.View.BidAsk
{
    /// <summary>
    /// 下单界面旁的五档买卖盘：显示关联商品与其当前行情的卖五至买五各档（价格与数量，没有挂单的档为“--”），
    /// 显示时随该商品的行情推送刷新。双击价格、单击数量发出相应事件。
    /// </summary>
    public class OrderBidAsk : UserControl
    {
        private readonly TextBlock header = new TextBlock { Margin = new Thickness(4), FontWeight = FontWeights.Bold };
        private readonly Grid ladder = new Grid();

        public OrderBidAsk()
        {
            // UnitWidth is read only when Init builds the columns, so a change takes effect at the
            // next Init.
            UnitWidth = 60;
            var root = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);
            root.Children.Add(ladder);
            Content = root;
            // Adding the handler on Loaded and removing it on Unloaded pairs each subscription
            // with its removal.
            Loaded += (sender, e) =>
            {
                QuoteComm.Instance().GotTick += OnTick;
                // Redraws for whatever product was set before the control was shown.
                Init();
            };
            Unloaded += (sender, e) => QuoteComm.Instance().GotTick -= OnTick;
        }

        /// <summary>
        /// 双击某档价格时发出，参数为价格。
        /// </summary>
        public event Action<string> BidAskDoubleClick;

        /// <summary>
        /// 点击买盘某档数量时发出，参数为价格与数量。
        /// </summary>
        public event Action<string, decimal> BuyCountClick;

        /// <summary>
        /// 点击卖盘某档数量时发出，参数为价格与数量。
        /// </summary>
        public event Action<string, decimal> SellCountClick;

        /// <summary>
        /// 当前关联的商品，未关联时为 null。
        /// </summary>
        public Security RelatedSecurity { get; private set; }

        /// <summary>
        /// 每列的宽度。
        /// </summary>
        public double UnitWidth { get; set; }

        /// <summary>
        /// 按当前关联的商品重新显示。
        /// </summary>
        public void Init()
        {
            Init(RelatedSecurity);
        }

        /// <summary>
        /// 关联商品并重新显示。
        /// </summary>
        public void Init(Security security)
        {
            RelatedSecurity = security;
            header.Text = security == null ? "--" : security.Code + " " + security.StockName;
            // A new Tick is used when there is no product or no tick, so the ladder still draws
            // its ten rows.
            var tick = (security == null ? null : security.CurrentTick) ?? new Tick();
            // Indexes 0..4 hold sell levels 5 down to 1 and indexes 5..9 hold buy levels 1 up to
            // 5, so the best ask sits just above the best bid in the middle of the ladder.
            var prices = new[] { tick.SellPrice5, tick.SellPrice4, tick.SellPrice3, tick.SellPrice2, tick.SellPrice1,
                tick.BuyPrice1, tick.BuyPrice2, tick.BuyPrice3, tick.BuyPrice4, tick.BuyPrice5 };
            var volumes = new[] { tick.SellVolume5, tick.SellVolume4, tick.SellVolume3, tick.SellVolume2, tick.SellVolume1,
                tick.BuyVolume1, tick.BuyVolume2, tick.BuyVolume3, tick.BuyVolume4, tick.BuyVolume5 };
            // Children, rows and columns are all cleared, so each redraw starts from an empty grid
            // and the old click handlers go away with their cells.
            ladder.Children.Clear();
            ladder.RowDefinitions.Clear();
            ladder.ColumnDefinitions.Clear();
            for (var column = 0; column < 3; column++)
            {
                ladder.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(UnitWidth) });
            }
            for (var row = 0; row < 10; row++)
            {
                ladder.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Example: row 0 gives 卖五, row 4 gives 卖一, row 5 gives 买一 and row 9 gives 买五.
                var level = row < 5 ? "卖" + "五四三二一"[row] : "买" + "一二三四五"[row - 5];
                AddCell(level, row, 0);
                // A zero price marks an empty level: its volume is not shown and its cells get no
                // click handlers.
                if (prices[row] == 0)
                {
                    AddCell("--", row, 1);
                    AddCell("--", row, 2);
                    continue;
                }
                // Example: Decimals 2 formats 12.5 as "12.50", and the click events receive that
                // same text.
                var price = prices[row].ToString("F" + security.Decimals, CultureInfo.InvariantCulture);
                // The decimal cast gives the events a decimal count, and its invariant text drops
                // a zero fraction, so 300.0 shows as "300".
                var count = (decimal)volumes[row];
                // Captured per row, so each volume handler knows its side without looking at the
                // row index.
                var sell = row < 5;
                AddCell(price, row, 1).MouseLeftButtonDown += (sender, e) =>
                {
                    // Only the second press of a double-click raises BidAskDoubleClick; a single
                    // click on a price does nothing.
                    if (e.ClickCount == 2)
                        BidAskDoubleClick?.Invoke(price);
                };
                // A single left press on a volume cell raises SellCountClick for rows 0..4 and
                // BuyCountClick for rows 5..9.
                AddCell(count.ToString(CultureInfo.InvariantCulture), row, 2).MouseLeftButtonDown += (sender, e) =>
                    (sell ? SellCountClick : BuyCountClick)?.Invoke(price, count);
            }
        }

        /// <summary>
        /// 取消关联商品。
        /// </summary>
        public void Reset()
        {
            Init(null);
        }

        private void OnTick(Tick tick, bool isAutoPush)
        {
            // Ticks arrive on the connection's thread; the ladder is redrawn on its own.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Checked on the dispatcher, so the code is compared with the product related when
                // the redraw runs; ticks for other codes are ignored.
                if (RelatedSecurity != null && RelatedSecurity.Code == tick.Code)
                    Init(QuoteCacheInstance.Instance().GetSecurity(tick.Code) ?? RelatedSecurity);
            }));
        }

        private TextBlock AddCell(string text, int row, int column)
        {
            var cell = new TextBlock
            {
                Text = text,
                Margin = new Thickness(4, 1, 4, 1),
                HorizontalAlignment = column == 0 ? HorizontalAlignment.Left : HorizontalAlignment.Right
            };
            Grid.SetRow(cell, row);
            Grid.SetColumn(cell, column);
            ladder.Children.Add(cell);
            return cell;
        }
    }
}
