/*
 * A WPF order panel with a buy form and a sell form, only one of them visible at a time, next to a
 * bid/ask depth control. A symbol change in either form, or a Security broadcast on the MvvmLight
 * messenger, reloads the depth control from the shared quote cache. Clicks in the depth control
 * fill price and quantity into whichever form is showing. F1/F2 and the QuickTrade overloads
 * switch sides and fill in the symbol, and UnRegister detaches both forms before the base view.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Client.Common;
using Ralrorio.Client.View.Preset;
using Ralrorio.Control;
using Ralrorio.Quote.Core;
using System.Windows.Threading;

namespace Ralrorio.Client.View.OrderSp
{
    /// <summary>
    /// OrderSpView.xaml 的交互逻辑
    /// </summary>
    public partial class OrderSpView : CommonQuoteView
    {
        /// <summary>
        /// Bindable flag that defaults to true; the code here only exposes it through the
        /// ShowAddWindow wrapper.
        /// </summary>
        public static readonly DependencyProperty ShowAddWindowProperty =
            DependencyProperty.Register("ShowAddWindow", typeof (bool), typeof (OrderSpView),
                                        new PropertyMetadata(true));

        public OrderSpView()
        {
            InitializeComponent();
            orderBuyView.SymbolChanged += update;
            orderSellView.SymbolChanged += update;
            //订阅买卖价格数量事件
            orderBidAsk.BidAskDoubleClick += SetPrice;
            // The handlers are crossed: a click on the sell side's quantity fills the buy form and
            // a click on the buy side's fills the sell form; each handler does nothing while its
            // form is hidden.
            orderBidAsk.SellCountClick += SetBuyPriceAndCount;
            orderBidAsk.BuyCountClick += SetSellPriceAndCount;

            // Passing buyButton with null args selects the buy side at startup, so one form is
            // visible before any depth click arrives.
            ButtonClick(buyButton, null);
            // Both registrations use this view as the recipient.
            Messenger.Default.Register<CtrlMessage>(this, sysStatusChanged);
            Messenger.Default.Register<Security>(this,SetSecurity);
        }

        public bool ShowAddWindow
        {
            get { return (bool) GetValue(ShowAddWindowProperty); }
            set { SetValue(ShowAddWindowProperty, value); }
        }

        private void ButtonClick(object sender,RoutedEventArgs e)
        {
            ButtonClick(sender,e,null);
        }

        /// <summary>
        /// Only sender decides the side: buyButton shows the buy form, sellButton the sell form,
        /// and any other sender changes nothing. When called from code, e is null.
        /// </summary>
        public void ButtonClick(object sender, RoutedEventArgs e, QuickTradeField? field)
        {
            if (e!=null)
            {
                e.Handled = true;
            }
            var uib = sender as UserButton;
            if (uib!=null)
            {
                if (uib==buyButton)
                {
                    buyButton.Marked = true;
                    sellButton.Marked = false;
                    orderBuyView.Visibility = Visibility.Visible;
                    orderSellView.Visibility = Visibility.Collapsed;

                }else if (uib==sellButton)
                {
                    buyButton.Marked = false;
                    sellButton.Marked = true;
                    orderBuyView.Visibility = Visibility.Collapsed;
                    orderSellView.Visibility = Visibility.Visible;
                }
            }
        }

        public override void UnRegister()
        {
            orderBuyView.UnRegister();
            orderSellView.UnRegister();
            base.UnRegister();
        }

        public override void GotTick(Tick tick, bool isAutoPush)
        {
        }

        

        private void SetPrice(string price)
        {
            // Sends a double-clicked depth price to the visible form; if both forms are collapsed,
            // the price is dropped.
            if (orderBuyView.Visibility==Visibility.Visible)
            {
                orderBuyView.SetPrice(price);
            }else if (orderSellView.Visibility==Visibility.Visible)
            {
                orderSellView.SetPrice(price);
            }
        }

        private void SetBuyPriceAndCount(string price, decimal count)
        {
            if (orderBuyView.Visibility == Visibility.Visible)
            {
                orderBuyView.SetPrice(price);
                orderBuyView.SetCount(count);
            }
        }

        private void SetSellPriceAndCount(string price, decimal count)
        {
            if (orderSellView.Visibility == Visibility.Visible)
            {
                orderSellView.SetPrice(price);
                orderSellView.SetCount(count);
            }
        }

        /// <summary>
        /// Known symbols load that cached security into the depth control; a symbol missing from
        /// AllSecurities clears it instead.
        /// </summary>
        private void update(string symbol)
        {
            if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(symbol))
            {
                orderBidAsk.Init(QuoteCacheInstance.Instance().AllSecurities[symbol]);
            }
            else
            {
                orderBidAsk.Reset();
            }
        }

        public void QuickTrade(QuickTradeField field)
        {
            if (field.Direction==BuyOrSell.Buy )
            {
                ButtonClick(buyButton,null,field);
                // The symbol is queued at ContextIdle, so it is applied after the dispatcher
                // finishes pending work from the side switch rather than inline.
                Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action) (() =>
                                         {
                                             orderBuyView.SetSymbol(field.Symbol, null);
                                         }));
            }else if (field.Direction==BuyOrSell.Sell)
            {
                {
                    ButtonClick(sellButton,null,field);
                    Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action) (() =>
                                                                                 {
                                                                                     orderSellView.SetSymbol(field.Symbol, null);
                                                                                 }));
                }
            }
        }

        /// <summary>
        /// The form for the chosen direction receives the flash field itself, while the opposite,
        /// hidden form only gets the symbol together with the field; nothing is deferred to the
        /// dispatcher here.
        /// </summary>
        public void QuickTrade(FlashTradeField field)
        {
            if (field.Direction==BuyOrSell.Buy)
            {
                ButtonClick(buyButton,null);
                orderBuyView.SetFlashTrade(field);
                orderSellView.SetSymbol(field.Symbol,field);
            }else if (field.Direction==BuyOrSell.Sell)
            {
                ButtonClick(sellButton,null);
                orderBuyView.SetSymbol(field.Symbol,field);
                orderSellView.SetFlashTrade(field);
            }
        }

        private void ButtonNewOrder_Click(object sender, RoutedEventArgs e)
        {
            CreateFloatOrder();
        }

        private void CreateFloatOrder()
        {
            var win = new FloatOrderSp();
            // Lets this modeless WPF window receive keyboard input when it is opened from a
            // Windows Forms host.
            ElementHost.EnableModelessKeyboardInterop(win);
            win.Show();
        }

        private void OnPresetClick(object sender, RoutedEventArgs e)
        {
            var win = new FloatPreset();
            ElementHost.EnableModelessKeyboardInterop(win);
            win.Show();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F1:
                {
                    // Switches to the buy side and passes an empty symbol to the buy form; F2 does
                    // the same for the sell side.
                    QuickTrade(new QuickTradeField
                                   {Direction = Base.Common.BuyOrSell.Buy, Symbol = String.Empty});
                    e.Handled = true;
                    break;
                }
                case Key.F2:
                {
                    QuickTrade(new QuickTradeField
                                   {Direction = Base.Common.BuyOrSell.Sell, Symbol = String.Empty});
                    e.Handled = true;
                    break;
                }
            }
            // base.OnKeyDown still runs after F1/F2 have marked the event handled.
            base.OnKeyDown(e);
        }
        private void sysStatusChanged(CtrlMessage message)
        {
            switch (message.Type)
            {
                case MessageType.GotInitInfo:
                    {
                        // The parameterless Init runs once the initial info has arrived; other
                        // message types are ignored.
                        orderBidAsk.Init();
                        break;
                    }
            }
        }

        private void SetSecurity(Security security)
        {
            if (security==null)
            {
                return;
            }
            // Skips a security equal to the one already shown, so the depth control is not
            // reloaded.
            if (security==orderBidAsk.RelatedSecurity)
            {
                return;
            }
            // Looks up by Code, so the depth control gets the cached instance, not the broadcast
            // object. Both forms then receive only the code. An unknown code resets the depth
            // control and leaves the forms as they are.
            if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(security.Code))
            {
                orderBidAsk.Init(QuoteCacheInstance.Instance().AllSecurities[security.Code]);
                orderBuyView.SetSymbolOnly(security.Code);
                orderSellView.SetSymbolOnly(security.Code);
            }
            else
            {
                orderBidAsk.Reset();
            }
        }


    }
}
