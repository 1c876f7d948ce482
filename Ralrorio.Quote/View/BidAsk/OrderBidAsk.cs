using System;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Common;

namespace Ralrorio.Quote.View.BidAsk
{
    /// <summary>
    /// 下单界面旁的五档买卖盘：显示关联商品与卖五至买五各档。
    /// 客户端不接收行情，各档没有价格与数量，显示为“--”，所以档位点击事件不会发出。
    /// </summary>
    public class OrderBidAsk : UserControl
    {
        private readonly TextBlock header = new TextBlock { Margin = new Thickness(4), FontWeight = FontWeights.Bold };
        private readonly Grid ladder = new Grid();

        public OrderBidAsk()
        {
            UnitWidth = 60;
            var root = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);
            root.Children.Add(ladder);
            Content = root;
            Loaded += (sender, e) => Init();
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
                var level = row < 5 ? "卖" + "五四三二一"[row] : "买" + "一二三四五"[row - 5];
                AddCell(level, row, 0);
                AddCell("--", row, 1);
                AddCell("--", row, 2);
            }
        }

        /// <summary>
        /// 取消关联商品。
        /// </summary>
        public void Reset()
        {
            Init(null);
        }

        private void AddCell(string text, int row, int column)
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
        }
    }
}
