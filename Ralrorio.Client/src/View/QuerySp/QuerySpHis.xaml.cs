/*
 * A WPF user control that shows one of three history query panels (trade, entrust and delivery) at
 * a time, switched by three buttons. The constructor applies the border colours and then selects
 * the entrust panel by calling the shared Click handler directly. The close, minimize and maximize
 * buttons do not act on a window themselves. Each one posts a message of its own type to the
 * MessageCenter singleton.
 */
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using System.Windows;
using System.Windows.Controls;

namespace Ralrorio.Client.View.QuerySp
{
    /// <summary>
    /// QuerySpHis.xaml 的交互逻辑
    /// </summary>
    public partial class QuerySpHis : UserControl
    {
        public QuerySpHis()
        {
            InitializeComponent();
            // Both borders get the same QuoteBorder brush after InitializeComponent, which is when
            // the named elements exist.
            this.border.BorderBrush = BaseColors.GetBrush(BaseColors.QuoteBorder);
            this.border2.BorderBrush = BaseColors.GetBrush(BaseColors.QuoteBorder);
            // The entrust button is passed as sender so the entrust panel is the first one shown.
            // A null RoutedEventArgs is acceptable because Click never reads e.
            Click(this.buttonHisEntrust, null);
        }
        private void Click(object sender, RoutedEventArgs e)
        {

            // If the sender is not a UserButton, or is not one of the three tab buttons, nothing
            // changes.
            Ralrorio.Control.UserButton button = sender as Ralrorio.Control.UserButton;
            if (button != null)
            {
                // Every branch sets all three Marked flags and all three panel visibilities, so
                // exactly one button is marked and one panel is shown. Hidden keeps the layout
                // space, unlike Collapsed.
                if (button == this.buttonHisTrade)
                {
                    this.buttonHisTrade.Marked = true;
                    this.buttonHisDelivery.Marked = false;
                    this.buttonHisEntrust.Marked = false;
                    this.queryHisTrade.Visibility = Visibility.Visible;
                    this.queryHisDelivery.Visibility = Visibility.Hidden;
                    this.queryHisEntrust.Visibility = Visibility.Hidden;
                    this.border2.Visibility = Visibility.Visible;
                }
                else if (button == this.buttonHisEntrust)
                {
                    this.buttonHisTrade.Marked = false;
                    this.buttonHisDelivery.Marked = false;
                    this.buttonHisEntrust.Marked = true;
                    this.queryHisTrade.Visibility = Visibility.Hidden;
                    this.queryHisDelivery.Visibility = Visibility.Hidden;
                    this.queryHisEntrust.Visibility = Visibility.Visible;
                    this.border2.Visibility = Visibility.Visible;
                }
                else if (button == this.buttonHisDelivery)
                {
                    this.buttonHisTrade.Marked = false;
                    this.buttonHisDelivery.Marked = true;
                    this.buttonHisEntrust.Marked = false;
                    this.queryHisTrade.Visibility = Visibility.Hidden;
                    this.queryHisDelivery.Visibility = Visibility.Visible;
                    this.queryHisEntrust.Visibility = Visibility.Hidden;
                    this.border2.Visibility = Visibility.Visible;
                }
            }
        }
        #region 客户端的最小化，最大化，关闭操作

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            // The control does not close itself. It only sends a CloseTrade message with no
            // payload to MessageCenter.
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CloseTrade, null));
        }

        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CollapseTrade, null));
        }
        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.MaximizeTrade, null));
        }
        #endregion
    }
}
