/*
 * Window whose code-behind only loads its XAML and closes on Escape.
 */
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Client.Properties;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.Info {
    /// <summary>
    /// Suggest.xaml 的交互逻辑
    /// </summary>
    public partial class Suggest : FXWindow {

        #region  构造
        /// <summary>
        /// 构造
        /// </summary>
        public Suggest() {
            InitializeComponent();
        }
        #endregion
        protected override void OnKeyDown(KeyEventArgs e) {
            // Escape is marked handled and closes the window, and the key is still passed to the
            // base handler.
            if (e.Key == Key.Escape) {
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }
    }
}
