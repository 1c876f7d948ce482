/*
 * A window that hosts an order view, unregisters it when the window closes, and closes on Escape.
 */
using System;
using System.Windows.Input;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.OrderSp
{
    /// <summary>
    /// SettleWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SettleWindow : FXWindow
    {
        public SettleWindow()
        {
            InitializeComponent();
        }


        protected override void OnClosed(EventArgs e)
        {
            // The unregister runs once the window has closed, before the base close handling.
            OrderView.UnRegister();
            base.OnClosed(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The key is marked handled before closing, and the base handler still runs
            // afterwards.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }
    }
}
