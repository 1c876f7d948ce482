/*
 * Code-behind for a settlement query view and three order windows. The settlement view refreshes
 * its settlement list when it loads, when a refresh message arrives for the fund account it was
 * opened under, and when its fund-serial or position-serial list becomes visible. Each window
 * closes on Escape and calls UnRegister on its embedded OrderView when closed. The two order
 * windows can also pass an initial quick-trade field to OrderView. The float window also forwards
 * ticks to OrderView and uses two storyboards to open and close a panel.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;
using Ralrorio.Base.Common;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.API;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.BaseCtrl;
using System.Windows.Controls;
using Ralrorio.Base.Utils;
using Ralrorio.Client.Model;
using Ralrorio.Client.Common.Print;

namespace Ralrorio.Client.View.OrderSp
{
    /// <summary>
    /// SettleView.xaml 的交互逻辑
    /// </summary>
    public partial class SettleView : CommonQuoteView
    {
        public SettleView()
        {
            InitializeComponent();
            // The first refresh runs before FundAccount is captured, which is possible because
            // OnRefresh reads only the settle list's visibility and view model.
            OnRefresh(null, null);
            FundAccount = CoreCache.Instance().CurrentUserInfo["fundAccount"];
            // The handler may run off the UI thread, so the refresh is dispatched to it first.
            Messenger.Default.Register<CtrlMessage>(this, message =>
            {
                //收到刷新消息
                if (message.Type == MessageType.RefreshCurQuerySp)
                {
                    //刷新
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        // If the logged-in fund account has changed since this view was built, the
                        // message is ignored, so the view never reloads for an account it was not
                        // opened for.
                        if (FundAccount == CoreCache.Instance().CurrentUserInfo["fundAccount"])
                        {
                            OnRefresh(null, null);
                        }
                    });
                }
            });

            // IsVisibleChanged fires on both show and hide, so the Visibility check sends the
            // request only when the list is visible after the change.
            ListViewFundSerial.IsVisibleChanged += (sender, args) =>
            {
                if (ListViewFundSerial.Visibility == Visibility.Visible)
                {
                    CoreComm.Instance().ReqTodayFundSerial("0", "");
                }
            };
            ListViewPositionSerial.IsVisibleChanged += (sender, args) =>
            {
                if (ListViewPositionSerial.Visibility == Visibility.Visible)
                {
                    CoreComm.Instance().ReqTodayPositionSerial("");
                }
            };
        }

        /// <summary>
        /// Nothing is requested while the settle list is hidden, or when its DataContext is not a
        /// TodaySettleViewModel, because the null-conditional call then skips Execute.
        /// </summary>
        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            if (ListViewSettle.Visibility == Visibility.Visible)
            {
                (ListViewSettle.DataContext as TodaySettleViewModel)?.ReqTodaySettle.Execute(null);
            }
        }
    }

    public partial class SettleWindow : FXWindow
    {
        public SettleWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OrderView is unregistered before the base close handling runs.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            OrderView.UnRegister();
            base.OnClosed(e);
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                // The key is marked handled and the window closed, but base.OnKeyDown still runs
                // afterwards for every key, Escape included.
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }
    }

    /// <summary>
    /// FlashOrderSp.xaml 的交互逻辑
    /// </summary>
    public partial class FlashOrderSp : FXWindow
    {
        public string FundAccount { get; set; }

        public FlashOrderSp()
        {
            InitializeComponent();
            FundAccount = CoreCache.Instance().CurrentUserInfo["fundAccount"];
        }

        /// <summary>
        /// A null field behaves like the parameterless constructor; a value is passed to
        /// OrderView.QuickTrade after the XAML is loaded, since OrderView only exists after
        /// InitializeComponent.
        /// </summary>
        public FlashOrderSp(FlashTradeField? field)
        {
            InitializeComponent();
            FundAccount = CoreCache.Instance().CurrentUserInfo["fundAccount"];
            if (field.HasValue)
            {
                OrderView.QuickTrade(field.Value);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            OrderView.UnRegister();
            base.OnClosed(e);
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }
    }

    /// <summary>
    /// FloatOrder.xaml 的交互逻辑
    /// </summary>
    public partial class FloatOrderSp : FXWindow
    {
        public string FundAccount { get; set; }

        public FloatOrderSp()
        {
            InitializeComponent();
            FundAccount = CoreCache.Instance().CurrentUserInfo["fundAccount"];
        }
        public FloatOrderSp(FlashTradeField? field)
        {
            InitializeComponent();
            FundAccount = CoreCache.Instance().CurrentUserInfo["fundAccount"];
            if (field.HasValue)
            {
                OrderView.QuickTrade(field.Value);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            OrderView.UnRegister();
            base.OnClosed(e);
        }

        /// <summary>
        /// Ticks are handed straight to the embedded OrderView with the same auto-push flag.
        /// </summary>
        public void GotTick(Tick tick, bool isAutoPush)
        {
            OrderView.GotTick(tick, isAutoPush);
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// The two Completed handlers swap the buttons only after an animation finishes, so the
        /// visible button always reverses the panel's current state.
        /// </summary>
        private void StoryboardClose_Completed(object sender, EventArgs e)
        {
            ButtonOpenPanel.Visibility = Visibility.Visible;
            ButtonClosePanel.Visibility = Visibility.Collapsed;
        }

        private void StoryboardOpen_Completed(object sender, EventArgs e)
        {
            ButtonOpenPanel.Visibility = Visibility.Collapsed;
            ButtonClosePanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// If the resource is not a Storyboard, the as cast yields null and nothing starts.
        /// </summary>
        private void ButtonClosePanel_OnClick(object sender, RoutedEventArgs e)
        {
            Storyboard openPanel = FindResource("StoryboardClose") as Storyboard;
            openPanel?.Begin();
        }

        private void ButtonOpenPanel_OnClick(object sender, RoutedEventArgs e)
        {
            Storyboard openPanel = FindResource("StoryboardOpen") as Storyboard;
            openPanel?.Begin();
        }

        /// <summary>
        /// The field from the event goes to OrderView, and the args are marked handled once it has
        /// been applied.
        /// </summary>
        private void OnQueryOrderViewQuickTrade(object sender, QuickTradeEventArgs args)
        {
            OrderView.QuickTrade(args.Field);
            args.Handled = true;
        }
    }
}
