/*
 * Button bar for the trade panel. Each click only sends a CtrlMessage of one MessageType with a
 * null payload and acts on nothing itself. Close, minimize and maximize go through
 * MessageCenter.GotMessage, while lock and settings go through the MvvmLight default Messenger.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Core;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.View.Other
{
    /// <summary>
    /// TradeAssistantView.xaml 的交互逻辑
    /// </summary>
    public partial class TradeAssistantView : UserControl
    {
        public TradeAssistantView()
        {
            InitializeComponent();
        }

         private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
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

         /// <summary>
         /// Sent on a different channel from the three buttons above, so a receiver of LockTrade or
         /// TradeSet has to listen on the MvvmLight Messenger and not on MessageCenter.
         /// </summary>
         private void buttonLock_Click(object sender, RoutedEventArgs e)
         {
             GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.LockTrade, null));
         }

          private void OnButtonSetClick(object sender, RoutedEventArgs e)
         {
             GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(CtrlMessage.CreateMessage(Base.Common.MessageType.TradeSet, null));
         }
    }
}
