/*
 * A buy/sell entry panel with two order views, BuyView and SellView, and a BidAsk quote ladder
 * that both views share. BuyButton and SellButton choose which view is visible, and the
 * constructor starts on the buy side. A symbol change in either view, or a Security broadcast
 * through Messenger, re-initialises BidAsk from the quote cache entry. Clicks on BidAsk push a
 * price, and sometimes a count, into whichever view is visible. F1 and F2 jump to the buy or sell
 * side. UnRegister releases both child views.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Client.Common;
using Ralrorio.Control;
using Ralrorio.Quote.Core;

namespace Ralrorio.Client.View.Preset
{
    /// <summary>
    /// PresetView.xaml 的交互逻辑
    /// </summary>
    public partial class PresetView
    {
        /// <summary>
        /// Backs ShowAddWindow and defaults to true when it is not set in XAML.
        /// </summary>
        public static readonly DependencyProperty ShowAddWindowProperty = DependencyProperty.Register(
            "ShowAddWindow", typeof (bool), typeof (PresetView), new PropertyMetadata(true));
        

        public PresetView()
        {
            InitializeComponent();
            // The events are wired before the initial ButtonClick, so the buy side is already
            // selected when any later message arrives. GotInitInfo re-inits BidAsk with no
            // security, and Security messages go to SetSecurity.
            BuyView.SymbolChanged += OnBuySymChanged;
            SellView.SymbolChanged += OnSellSymChanged;
            BidAsk.BidAskDoubleClick += SetPrice;
            BidAsk.SellCountClick += SetBuyPriceAndCount;
            BidAsk.BuyCountClick += SetSellPriceAndCount;
            ButtonClick(BuyButton,null);
            Messenger.Default.Register<CtrlMessage>(this,message =>
                {
                    if (message.Type == MessageType.GotInitInfo)
                    {
                        BidAsk.Init();
                    }
                });
            Messenger.Default.Register<Security>(this, SetSecurity);
        }


        public bool ShowAddWindow
        {
            get { return (bool) GetValue(ShowAddWindowProperty); }
            set { SetValue(ShowAddWindowProperty, value); }
        }


        private void ButtonClick(object sender,RoutedEventArgs e)
        {
            ButtonClick(sender, e, null);
        }

        /// <summary>
        /// e is null when this is called from code, so only real routed clicks are marked handled.
        /// Senders other than BuyButton or SellButton are ignored. Only the Marked flags and view
        /// visibility change.
        /// </summary>
        public void ButtonClick(object sender,RoutedEventArgs e,QuickTradeField? field)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            var button = sender as UserButton;
            if(button == null) return;
            if (button == BuyButton)
            {
                BuyButton.Marked = true;
                SellButton.Marked = false;
                BuyView.Visibility = Visibility.Visible;
                SellView.Visibility = Visibility.Collapsed;
                
            } 
            else if(button == SellButton)
            {
                BuyButton.Marked = false;
                SellButton.Marked = true;
                BuyView.Visibility = Visibility.Collapsed;
                SellView.Visibility = Visibility.Visible;
            }
        }

        public override void UnRegister()
        {
            // Both child views are released before base.UnRegister, and both are released
            // whichever one is visible.
            BuyView.UnRegister();
            SellView.UnRegister();
            base.UnRegister();
        }

        /// <summary>
        /// A code that is not a key of AllSecurities resets BidAsk instead of leaving an older
        /// security's quotes on screen.
        /// </summary>
        private void OnBuySymChanged(string symbol)
        {
            if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(symbol))
            {
                BidAsk.Init(QuoteCacheInstance.Instance().AllSecurities[symbol]);
            }
            else
            {
                BidAsk.Reset();
            }
        }

        private void OnSellSymChanged(string symbol)
        {
            if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(symbol))
            {
                BidAsk.Init(QuoteCacheInstance.Instance().AllSecurities[symbol]);
            }
            else
            {
                BidAsk.Reset();
            }
        }

        public override void GotTick(Tick tick,bool isAutoPush)
        {
            
        }

        private void SetPrice(string price)
        {
            // BuyView is checked first; if neither view is visible, the price is dropped.
            if (BuyView.Visibility == Visibility.Visible)
            {
                BuyView.SetPrice(price);
            } else if (SellView.Visibility == Visibility.Visible)
            {
                SellView.SetPrice(price);
            }
        }

        /// <summary>
        /// This is wired to SellCountClick, so a count clicked on the sell side of the ladder fills
        /// the buy view. It does nothing while the sell view is showing.
        /// </summary>
        private void SetBuyPriceAndCount(string price,decimal count)
        {
            if (BuyView.Visibility == Visibility.Visible)
            {
                BuyView.SetPrice(price);
                BuyView.SetCount(count);
            }
        }

        /// <summary>
        /// This mirrors SetBuyPriceAndCount. A buy-side count click fills the sell view, and only
        /// while that view is visible.
        /// </summary>
        private void SetSellPriceAndCount(string price, decimal count)
        {
            if (SellView.Visibility == Visibility.Visible)
            {
                SellView.SetPrice(price);
                SellView.SetCount(count);
            }
        }

        public void QuickTrade(QuickTradeField field)
        {
            // The side switches at once, but SetSymbol is queued at ContextIdle. It therefore runs
            // after the dispatcher has handled higher-priority work such as the layout caused by
            // the visibility change. A Direction that is neither Buy nor Sell does nothing.
            if (field.Direction == BuyOrSell.Buy)
            {
                ButtonClick(BuyButton, null, field);
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        BuyView.SetSymbol(field.Symbol, null);
                    }));
                
            } else if (field.Direction == BuyOrSell.Sell)
            {
                ButtonClick(SellButton, null, field);
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
                    {
                        SellView.SetSymbol(field.Symbol, null);
                    }));
                
            }

        }

        public void QuickTrade(FlashTradeField field)
        {
            // The chosen side gets the full flash trade, and the opposite side receives the same
            // symbol with the field. Unlike the QuickTradeField overload, both calls run
            // synchronously.
            if (field.Direction == BuyOrSell.Buy)
            {
                ButtonClick(BuyButton, null);
                BuyView.SetFlashTrade(field);
                SellView.SetSymbol(field.Symbol,field);
            }
            else if (field.Direction == BuyOrSell.Sell)
            {
                ButtonClick(SellButton, null);
                BuyView.SetSymbol(field.Symbol,field);
                SellView.SetFlashTrade(field);
            }
        }

        private void OnPresetClick(object sender,RoutedEventArgs e)
        {
            // Each click opens a new modeless FloatPreset through the parameterless constructor,
            // so no flash trade is started. EnableModelessKeyboardInterop lets that WPF window
            // receive keyboard input when the host runs a Windows Forms message loop.
            FloatPreset preset = new FloatPreset();
            ElementHost.EnableModelessKeyboardInterop(preset);
            preset.Show();
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.F1:
                    // An empty symbol only switches sides, through QuickTrade's deferred
                    // SetSymbol. Other keys fall through to base.OnKeyDown unhandled.
                    QuickTrade(new QuickTradeField {Direction = BuyOrSell.Buy, Symbol = string.Empty});
                    e.Handled = true;
                    break;
                case Key.F2:
                    QuickTrade(new QuickTradeField {Direction = BuyOrSell.Sell, Symbol = string.Empty});
                    e.Handled = true;
                    break;
            }
            base.OnKeyDown(e);
        }

        private void SetSecurity(Security security)
        {
            // A null security is ignored, and so is one equal by == to the security BidAsk already
            // shows, which avoids a re-init. For a known code, the cached instance rather than the
            // message's object is used, and both views receive only the symbol. An unknown code
            // resets BidAsk and leaves both views unchanged.
            if(security == null) return;
            if(security == BidAsk.RelatedSecurity) return;
            if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(security.Code))
            {
                BidAsk.Init(QuoteCacheInstance.Instance().AllSecurities[security.Code]);
                BuyView.SetSymbolOnly(security.Code);
                SellView.SetSymbolOnly(security.Code);
            }
            else
            {
                BidAsk.Reset();
            }
        }
    }
}
