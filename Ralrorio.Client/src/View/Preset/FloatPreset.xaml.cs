/*
 * A floating window that wraps a single order view (OrderView). On construction it stores the
 * current user's "FundAccountType" entry from the core cache in FundAccount. It can also start a
 * flash trade as soon as it opens. While open it forwards ticks to OrderView, and on close it
 * unregisters OrderView before base cleanup runs. A side panel is folded and unfolded by two XAML
 * storyboards, and each storyboard's Completed handler swaps which toggle button is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Base.Common;
using Ralrorio.Base.BaseCtrl;
using Ralrorio.Client.Core;
using Ralrorio.Client.Common;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.Preset
{
    /// <summary>
    /// FloatPreset.xaml 的交互逻辑
    /// </summary>
    public partial class FloatPreset : FXWindow
    {
        string _fundAccount; // 当前主页所选中的股东号
        public string FundAccount
        {
            get { return _fundAccount; }
            set
            {
                _fundAccount = value;
            }
        }
        public FloatPreset()
        {
            InitializeComponent();
            FundAccount = CoreCache.Instance().CurrentUserInfo["FundAccountType"];
        }

        /// <summary>
        /// A null field leaves the window in the same state as the parameterless constructor;
        /// otherwise the unwrapped value is handed to OrderView.QuickTrade right after the
        /// components exist.
        /// </summary>
        public FloatPreset(FlashTradeField? field)
        {
            InitializeComponent();
            FundAccount = CoreCache.Instance().CurrentUserInfo["FundAccountType"];
            if (field != null)
            {
                OrderView.QuickTrade(field.Value);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // OrderView is unregistered before base.OnClosed so that it stops receiving updates
            // for a window that is already closed.
            OrderView.UnRegister();
            base.OnClosed(e);
        }

        public void GotTick(Tick tick, bool isAutoPush)
        {
            OrderView.GotTick(tick, isAutoPush);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape is marked handled and closes the window, but base.OnKeyDown still runs
            // afterwards.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }

        #region Panel展开或折叠动画

        /// <summary>
        /// Visibility is switched only once the animation finishes, so the buttons change together
        /// with the panel's final state and exactly one of the two is visible.
        /// </summary>
        private void StoryboardClose_Completed(object sender, EventArgs e)
        {
            ButtonOpenPanel.Visibility = System.Windows.Visibility.Visible;
            ButtonClosePanel.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void StoryboardOpen_Completed(object sender, EventArgs e)
        {
            ButtonOpenPanel.Visibility = System.Windows.Visibility.Collapsed;
            ButtonClosePanel.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// FindResource throws if the key is missing; the null-conditional only covers a resource
        /// that exists but is not a Storyboard.
        /// </summary>
        private void ButtonClosePanel_OnClick(object sender, RoutedEventArgs e)
        {
            (FindResource("StoryboardClose") as System.Windows.Media.Animation.Storyboard)?.Begin();
        }

        private void ButtonOpenPanel_OnClick(object sender, RoutedEventArgs e)
        {
            (FindResource("StoryboardOpen") as System.Windows.Media.Animation.Storyboard)?.Begin();
        }
        #endregion
    }
}
