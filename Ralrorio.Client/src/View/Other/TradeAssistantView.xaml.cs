/*
 * Relays the trade assistant's title-bar buttons as CtrlMessage notifications instead of acting on
 * the window itself. Close, minimize and maximize go through MessageCenter, while lock and
 * settings go through the MvvmLight Messenger, so a listener must subscribe on the channel its
 * message type is sent on.
 */
using System.Windows;
using Ralrorio.Base.Core;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;

namespace Ralrorio.Client.View.Other
{
	public partial class TradeAssistantView
	{
        public TradeAssistantView()
        {
            InitializeComponent();
        }
        
        private void buttonClose_Click(object sender, RoutedEventArgs e)
		{
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CloseTrade));
        }

        /// <summary>
        /// Minimize sends CollapseTrade, not a window-state change.
        /// </summary>
        private void buttonMinimize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CollapseTrade));
        }

        private void buttonMaximize_Click(object sender, RoutedEventArgs e)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.MaximizeTrade));
        }
        private void buttonLock_Click(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.LockTrade));
        }

        private void OnButtonSetClick(object sender, RoutedEventArgs e)
        {
            Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.TradeSet));
        }
    }
}
