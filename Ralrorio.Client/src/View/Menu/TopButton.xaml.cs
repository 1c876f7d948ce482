/*
 * Toolbar control that both disables and collapses the trade button when the TradeFlag setting is
 * off; the check runs only in the constructor, so later setting changes do not affect an existing
 * instance.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Common;
using Ralrorio.Client.Properties;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Messaging;

namespace Ralrorio.Client.View.Menu
{
    /// <summary>
    /// TopButton.xaml 的交互逻辑
    /// </summary>
    public partial class TopButton : UserControl
    {  
        public TopButton()
        {
            InitializeComponent();
            if (!Settings.Default.TradeFlag)
            {
                TradeBtn.IsEnabled = false;
                TradeBtn.Visibility = Visibility.Collapsed;
            }
        }
    }
}
