/*
 * A window that hosts an order view for the logged-in account. It records the account when it is
 * built and can pre-fill a quick trade from an optional field. When the window closes, the order
 * view is unregistered, and Escape closes the window.
 */
using System;
using System.Windows.Input;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.OrderSp
{
    /// <summary>
    /// FlashOrderSp.xaml 的交互逻辑
    /// </summary>
    public partial class FlashOrderSp:FXWindow
    {
        private string _fundAccount;

        public FlashOrderSp()
        {
            InitializeComponent();
            // The account is read once from the cache, so FundAccount does not follow a later
            // change of user.
            FundAccount = CoreCache.Instance().CurrentUserInfo["Account"];
        }

        public FlashOrderSp(FlashTradeField? field)
        {
            InitializeComponent();
            FundAccount = CoreCache.Instance().CurrentUserInfo["Account"];
            // A null field skips the quick trade, so the window opens empty, as with the
            // parameterless constructor.
            if (field.HasValue)
            {
                OrderView.QuickTrade(field.Value);
            }
        }

        public string FundAccount
        {
            get { return _fundAccount; }
            set { _fundAccount = value; }
        }

        protected override void OnClosed(EventArgs e)
        {
            OrderView.UnRegister();
            base.OnClosed(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape is marked handled before closing, and the base handler still runs for every
            // key, Escape included.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }
    }
}
