/*
 * Hosts three sub-pages (password, info and broker) behind three buttons that share one Click
 * handler. A click marks its own button, unmarks the other two and shows only the matching page.
 * The constructor runs the handler once for the password button, so that page is the one that
 * first appears.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Control;

namespace Ralrorio.Client.View.Other
{
    /// <summary>
    /// OtherView.xaml 的交互逻辑
    /// </summary>
    public partial class OtherView : UserControl
    {
        public OtherView() : base()
        {
            InitializeComponent();
            border.BorderBrush = Base.Core.BaseColors.GetBrush(Base.Core.BaseColors.QuoteBorder);
            Click(buttonModifyPwd, null);
        }

        private void Click(object sender, RoutedEventArgs e)
        {
            UserButton button = sender as UserButton;
            // A sender that is not a UserButton, or is not one of the three buttons, changes
            // nothing.
            if (button != null)
            {
                if (button == buttonModifyPwd)
                {
                    buttonModifyPwd.Marked = true;
                    buttonModifyInfo.Marked = false;
                    buttonBroker.Marked = false;

                    modifyPwdView.Visibility = Visibility.Visible;
                    // Hidden, unlike Collapsed, keeps the other pages' layout space reserved.
                    modifyInfoView.Visibility = Visibility.Hidden;
                    brokerInfoView.Visibility = Visibility.Hidden;
                }
                else if (button == buttonModifyInfo)
                {
                    buttonModifyPwd.Marked = false;
                    buttonModifyInfo.Marked = true;
                    buttonBroker.Marked = false;

                    modifyPwdView.Visibility = Visibility.Hidden;
                    modifyInfoView.Visibility = Visibility.Visible;
                    brokerInfoView.Visibility = Visibility.Hidden;
                }
                else if (button == buttonBroker)
                {
                    buttonModifyPwd.Marked = false;
                    buttonModifyInfo.Marked = false;
                    buttonBroker.Marked = true;

                    modifyPwdView.Visibility = Visibility.Hidden;
                    modifyInfoView.Visibility = Visibility.Hidden;
                    // Showing brokerInfoView fires its IsVisibleChanged handler, so every switch
                    // to the broker page sends a new broker query.
                    brokerInfoView.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
