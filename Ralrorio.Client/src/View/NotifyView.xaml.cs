/*
 * Shows tray-icon balloon notifications for messages sent through the MVVM Light default
 * messenger. The constructor subscribes to two message types, DialogMessage and
 * NotificationMessage. Both handlers move onto the UI thread, play the system Hand sound, then
 * either reuse the balloon already on screen or create a new FancyBalloon shown for 4000 ms.
 * Dispose removes the subscriptions and disposes the tray icon.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace Ralrorio.Client.View
{
    /// <summary>
    /// NotifyView.xaml 的交互逻辑
    /// </summary>
    public partial class NotifyView : Border, IDisposable,Ralrorio.Base.API.INotify
    {
        public NotifyView()
        {
            InitializeComponent();
            Messenger.Default.Register<DialogMessage>(this, (message) =>
            {
                // Messages may be sent from any thread, but the balloon and tray icon are UI
                // elements, so the update is marshalled to the dispatcher.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        SystemSounds.Hand.Play();
                        // If a FancyBalloon is already showing, its text is replaced and its close
                        // timer reset to 4000 ms, so a second balloon is not stacked on top.
                        if (NotifyIcon.GetBalloonChild() is FancyBalloon)
                        {
                            var current = NotifyIcon.GetBalloonChild() as FancyBalloon;
                            current.BalloonText = message.Content;
                            NotifyIcon.ChangeCloseTimer(4000);

                        }
                        else
                        {
                            var CustomBalloon = new FancyBalloon();
                            CustomBalloon.BalloonText = message.Content;
                            NotifyIcon.ShowCustomBalloon(CustomBalloon, PopupAnimation.Slide, 4000); // and show it for four seconds
                        }
                    });
            });
            // Same handling as the dialog handler, except the text comes from the message's
            // Notification property.
            Messenger.Default.Register<NotificationMessage>(this, (message) =>
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            SystemSounds.Hand.Play();
                            if (NotifyIcon.GetBalloonChild() is FancyBalloon)
                            {
                                var current = NotifyIcon.GetBalloonChild() as FancyBalloon;
                                current.BalloonText = message.Notification;
                                NotifyIcon.ChangeCloseTimer(4000);

                            }
                            else
                            {
                                var CustomBalloon = new FancyBalloon();
                                CustomBalloon.BalloonText = message.Notification;
                                NotifyIcon.ShowCustomBalloon(CustomBalloon, PopupAnimation.Slide, 4000); // and show it for four seconds
                            }
                        });
                });
        }
        #region IDispose
        public void Dispose()
        {
            if (this.NotifyIcon.DataContext != null)
            {
                (this.DataContext as IDisposable)?.Dispose();
            }
            // Unregistering drops both subscriptions, so messages sent afterwards are no longer
            // handled by this view.
            Messenger.Default.Unregister(this);
            NotifyIcon.Dispose();
        }
        #endregion
    }
}
