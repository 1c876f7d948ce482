/*
 * Hosts a buy panel and a sell panel, only one of which is shown at a time, next to a bid/ask
 * ladder that follows the symbol entered in either panel. Ladder clicks are routed by visibility.
 * A double click fills the price of whichever panel is shown. A click on a sell or buy quantity
 * fills price and quantity only when the buy or sell panel respectively is showing. Quick trades
 * and the F1/F2 keys switch to the matching panel before filling it, and a messenger registration
 * re-initializes the ladder on a GotInitInfo control message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Base.Common;
using Ralrorio.Client.Common;
using Ralrorio.Control;
using Ralrorio.Quote.Core;
using Ralrorio.Base.API;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Configure;
using System.Windows.Forms.Integration;

namespace Ralrorio.Client.View.OrderSp
{
    /// <summary>
    /// OrderSpView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderSpView : CommonQuoteView
    {
        /// <summary>
        /// Registered as a dependency property so it can be set or bound from XAML; its default is
        /// true.
        /// </summary>
        public static readonly DependencyProperty ShowAddWindowProperty =
            DependencyProperty.Register("ShowAddWindow", typeof(bool), typeof(OrderSpView), new PropertyMetadata(true));

        public bool ShowAddWindow
        {
            get { return (bool)GetValue(ShowAddWindowProperty); }
            set { SetValue(ShowAddWindowProperty, value); }
        }

        public OrderSpView()
        {
            this.InitializeComponent();
            // Both panels drive the one shared ladder, so the ladder shows the symbol changed most
            // recently, which is not necessarily the visible panel's.
            this.orderBuyView.SymbolChanged += new SymDelegate(this.bidask_BuySymbolChanged);
            this.orderSellView.SymbolChanged += new SymDelegate(this.bidask_SellSymbolChanged);
            this.orderBidAsk.BidAskDoubleClick += new StringParamDelegate(this.SetPrice);
            this.orderBidAsk.SellCountClick += new StringDecimalDelegate(this.SetBuyPriceAndCount);
            this.orderBidAsk.BuyCountClick += new StringDecimalDelegate(this.SetSellPriceAndCount);
            // Selects the buy side at start-up, so the buy panel is visible and the sell panel
            // collapsed before any ladder click arrives.
            this.ButtonClick(this.buyButton, null);
            Messenger.Default.Register<CtrlMessage>(this, m => MessageReceived(m));
        }

        private void bidask_BuySymbolChanged(string symbol)
        {
            // An unknown or partly typed symbol resets the ladder rather than leaving the previous
            // symbol's quotes on screen.
            if (Ralrorio.Quote.Core.QuoteCacheInstance.Instance().AllSecurities.ContainsKey(symbol))
                this.orderBidAsk.Init(Ralrorio.Quote.Core.QuoteCacheInstance.Instance().AllSecurities[symbol]);
            else
                this.orderBidAsk.Reset();
        }

        private void bidask_SellSymbolChanged(string symbol)
        {
            if (Ralrorio.Quote.Core.QuoteCacheInstance.Instance().AllSecurities.ContainsKey(symbol))
                this.orderBidAsk.Init(Ralrorio.Quote.Core.QuoteCacheInstance.Instance().AllSecurities[symbol]);
            else
                this.orderBidAsk.Reset();
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            ButtonClick(sender, e, null);
        }
        /// <summary>
        /// Any sender other than the two side buttons is ignored. Marking one button and collapsing
        /// the other panel keeps them in step, which the visibility checks in SetPrice and the
        /// count handlers rely on. When called from a real click, Handled stops the routed event
        /// from bubbling further.
        /// </summary>
        public void ButtonClick(object sender, RoutedEventArgs e, QuickTradeField? field)
        {
            if (e != null) e.Handled = true;
            if (sender is UserButton)
            {
                if (sender == this.buyButton)
                {
                    this.buyButton.Marked = true;
                    this.sellButton.Marked = false;

                    this.orderBuyView.Visibility = Visibility.Visible;
                    this.orderSellView.Visibility = Visibility.Collapsed;
                }
                else if (sender == this.sellButton)
                {
                    this.buyButton.Marked = false;
                    this.sellButton.Marked = true;

                    this.orderBuyView.Visibility = Visibility.Collapsed;
                    this.orderSellView.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The child panels are released first, then the base view's own registrations.
        /// </summary>
        public override void UnRegister()
        {
            this.orderBuyView.UnRegister();
            this.orderSellView.UnRegister();
            base.UnRegister();
        }

        public override void GotTick(Tick tick, bool isAutoPush)
        {
        }

        private void SetPrice(string price)
        {
            // The buy panel is tested first, so if both panels were visible only the buy panel
            // would receive the price.
            if (this.orderBuyView.Visibility == Visibility.Visible)
            {
                this.orderBuyView.SetPrice(price);
            }
            else if (this.orderSellView.Visibility == Visibility.Visible)
            {
                this.orderSellView.SetPrice(price);
            }
        }

        /// <summary>
        /// 卖价和卖量（买入界面）
        /// </summary>
        /// <param name="price"></param>
        /// <param name="count"></param>
        private void SetBuyPriceAndCount(string price, decimal count)
        {
            // With the sell panel showing, a click on an ask-side quantity is dropped rather than
            // switching panels.
            if (this.orderBuyView.Visibility == Visibility.Visible)
            {
                this.orderBuyView.SetPrice(price);
                this.orderBuyView.SetCount(count);
            }
        }

        /// <summary>
        /// 买价和买量（卖出界面）
        /// </summary>
        /// <param name="price"></param>
        /// <param name="count"></param>
        private void SetSellPriceAndCount(string price, decimal count)
        {
            // Mirrors SetBuyPriceAndCount for bid-side quantities, which only reach the sell
            // panel.
            if (this.orderSellView.Visibility == Visibility.Visible)
            {
                this.orderSellView.SetPrice(price);
                this.orderSellView.SetCount(count);
            }
        }

        public void QuickTrade(QuickTradeField field)
        {
            if (field.Direction == BuyOrSell.Buy)
            {
                this.ButtonClick(this.buyButton, null, field);
                //这么写是因为，要保证sellButton和buyButton设置内容的顺序，
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                     new Action(delegate()
                     {
                         this.orderBuyView.SetSymbol(field.Symbol, null);

                     }));

            }
            else if (field.Direction == BuyOrSell.Sell)
            {
                this.ButtonClick(this.sellButton, null, field);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                   new Action(delegate()
                   {
                       this.orderSellView.SetSymbol(field.Symbol, null);

                   }));
            }
        }

        /// <summary>
        /// Unlike the other overload, everything runs at once. The chosen side gets the full flash
        /// trade, and the opposite panel receives the symbol together with the field.
        /// </summary>
        public void QuickTrade(FlashTradeField field)
        {
            if (field.Direction == BuyOrSell.Buy)
            {
                this.ButtonClick(this.buyButton, null);
                this.orderBuyView.SetFlashTrade(field);
                this.orderSellView.SetSymbol(field.Symbol, field);
            }
            else if (field.Direction == BuyOrSell.Sell)
            {
                this.ButtonClick(this.sellButton, null);
                this.orderBuyView.SetSymbol(field.Symbol, field);
                this.orderSellView.SetFlashTrade(field);
            }
        }

        private void ButtonNewOrder_Click(object sender, RoutedEventArgs e)
        {
            this.CreateFloatOrder();
        }

        private void CreateFloatOrder()
        {
            FloatOrderSp win = new FloatOrderSp();

            // Lets keyboard input reach this modeless WPF window when it is opened from a Windows
            // Forms host; each click opens a separate window.
            ElementHost.EnableModelessKeyboardInterop(win);
            win.Show();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F1:
                    // F1 and F2 go through the deferred QuickTrade path with an empty symbol,
                    // selecting the buy or sell panel respectively.
                    QuickTrade(new QuickTradeField() { Direction = BuyOrSell.Buy, Symbol = string.Empty});
                    e.Handled = true;
                    break;
                case Key.F2:
                    QuickTrade(new QuickTradeField() { Direction = BuyOrSell.Sell, Symbol = string.Empty });
                    e.Handled = true;
                    break;
                
            }
            // The base handler still runs even after F1 or F2 has been marked handled.
            base.OnKeyDown(e);
        }

        private void MessageReceived(CtrlMessage message)
        {
            // Other message types are ignored. On GotInitInfo the ladder is re-initialized through
            // its parameterless Init.
            if (message.Type == MessageType.GotInitInfo)
            {
                this.orderBidAsk.Init();
            }
        }

    }
}
