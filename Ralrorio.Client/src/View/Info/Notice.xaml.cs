/*
 * Shows notification HTML that arrives through the messenger in an embedded browser, then brings
 * the window up. The constructor registers the message handler and then issues a load request, so
 * the reply is routed to this window. Closing never destroys the window: the close is cancelled,
 * the checkbox state is saved and the window is hidden, so the same instance can show later
 * notifications. Escape and the close button both go through that same Closing path.
 */
using System;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using mshtml;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.Properties;
using Ralrorio.Expression.Controls;
using System.ComponentModel;

namespace Ralrorio.Client.View.Info
{
    /// <summary>
    /// Notice.xaml 的交互逻辑
    /// </summary>
    public partial class Notice : FXWindow
    {
        public Notice()
        {
            InitializeComponent();
            // Only messages sent with the ModelNoticeView token reach this handler, and the work
            // is marshalled to the UI thread so the browser and Show are touched only there.
            Messenger.Default.Register<NotificationMessage>(this, ModelNoticeView, message =>
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // A null message or empty notification text is ignored, so the window stays as
                    // it was.
                    if (message == null || string.IsNullOrEmpty(message.Notification))
                        return;
                    else
                    {
                        // If navigation throws, Show is skipped and the exception message is
                        // logged as a warning instead of propagating.
                        try
                        {
                            webBrowser.NavigateToString(message.Notification);
                            Show();
                        }
                        catch (Exception ex)
                        {
                            Ralrorio.Base.Util.WfLogger.Warn(ex.Message, false);
                        }
                    }
                });
            });
            Closing += OnClosing;
            // 公告窗口在主窗口载入后才建，连上公共服务器时所发 ReqLoad 的应答已先到达；
            // 在此再请求一次，应答交给本窗口的 ModelNoticeView
            CoreComm.Instance().ReqLoad();
        }

        /// <summary>
        /// Saving before hiding keeps the checkbox choice even though the close is cancelled; the
        /// instance stays registered for later messages.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            ModelNoticeView.Save(ShowCheckBox.IsChecked);
            Hide();
            cancelEventArgs.Cancel = true;
        }

        private void webBrowser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            IHTMLDocument2 doc = webBrowser.Document as IHTMLDocument2;
            if (doc != null)
            {
                // This runs after every load, so each notice gets a rule removing the underline
                // from anchor elements; it is skipped if the document does not expose
                // IHTMLDocument2.
                doc.createStyleSheet("", 0).addRule("A", "text-decoration:none", -1);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // The key is marked handled before closing, and it still reaches the base handler
                // afterwards.
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }

        private void CloseBtn_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
