/*
 * A floating order window hosts an order view: on construction it reads the current user's fund
 * account from the shared cache and can start a quick trade from a given field. Ticks and
 * quick-trade requests are passed on to the view, and the view is unregistered on close. Two
 * storyboard resources open or close a panel, and their Completed handlers swap the toggle
 * buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Ralrorio.Expression.Controls;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Base.API;

namespace Ralrorio.Client.View.OrderSp
{
    /// <summary>
    /// FloatOrderSp.xaml 的交互逻辑
    /// </summary>
    public partial class FloatOrderSp : FXWindow
    {
        string tr;

        public FloatOrderSp()
        {
            InitializeComponent();
            FundAccount = CoreCache.Instance().CurrentUserInfo[XConst.Key_FundAccount];
        }

        public FloatOrderSp(FlashTradeField? field)
        {
            InitializeComponent();
            FundAccount = CoreCache.Instance().CurrentUserInfo[XConst.Key_FundAccount];
           
                // A null field just opens the window without starting a quick trade.
                if (field.HasValue)
                {
                    OrderView.QuickTrade(field.Value);
                }
        }

    
        public string FundAccount
        {
            get
            {
                return tr;

            }
            set
            {
                tr = value;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // The view is unregistered before the base close handling runs.
            OrderView.UnRegister();
            base.OnClosed(e);
        }

        public void GotTick(Tick tick, bool isAutoPush)
        {
            OrderView.GotTick(tick, isAutoPush);
           
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape is marked handled before closing, and base.OnKeyDown still runs for every
                // key.
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }

        private void StoryboardClose_Completed(object sender, EventArgs e)
        {
            // The buttons swap only after the animation ends, so one toggle is visible at a time.
            ButtonOpenPanel.Visibility = System.Windows.Visibility.Visible;
            ButtonClosePanel.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void StoryboardOpen_Completed(object sender, EventArgs e)
        {
            ButtonOpenPanel.Visibility = System.Windows.Visibility.Collapsed;
            ButtonClosePanel.Visibility = System.Windows.Visibility.Visible;
        }

        private void ButtonClosePanel_OnClick(object sender, RoutedEventArgs e)
        {
            (this.FindResource("SbClose") as Storyboard)?.Begin();
        }

        private void ButtonOpenPanel_OnClick(object sender, RoutedEventArgs e)
        {
            (this.FindResource("SbOpen") as Storyboard)?.Begin();
        }

        private void OnQueryOrderViewQuickTrade(object sender, QuickTradeEventArgs args)
        {
            OrderView.QuickTrade(args.Field);
            // Marking the request handled stops it from routing to further handlers.
            args.Handled = true;
        }
    }
}
