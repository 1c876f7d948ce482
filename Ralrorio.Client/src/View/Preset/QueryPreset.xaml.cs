/*
 * A view that lists preset entrust orders and sends its UniqueId to the view model. Messenger
 * handlers registered with that token react only to messages meant for this instance. Dialog
 * requests are shown on the synchronization context and their result is passed back to the
 * callback. An "Enable" notification re-enables order insertion. The list is requested again each
 * time the view becomes visible and when the user clicks refresh.
 */
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Expression.Controls;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel.Preset;
using GalaSoft.MvvmLight.Messaging;

namespace Ralrorio.Client.View.Preset
{
    /// <summary>
    /// QueryPreset.xaml 的交互逻辑
    /// </summary>
    public partial class QueryPreset : CommonQuoteView
    {
        public QueryPreset()
        {
            InitializeComponent();
            // The view model gets this UniqueId so that the messages it sends with it as the token
            // reach the handlers registered below.
            ViewModelQueryPreset.UniqueId = UniqueId;
            Messenger.Default.Register<DialogMessage>(this, UniqueId, dlgmsg =>
            {
                SynContext.Post(state => {   // 切到主线程处理业务逻辑，保证UI不会挂死
                    MessageBoxResult rt = FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon);
                    // The callback receives the user's button choice as a MessageBoxResult.
                    dlgmsg.ProcessCallback(rt);
                }, null);
            });
            // 报单出错的提示关闭后，视图模型发 "Enable"，报单按钮恢复可用
            Messenger.Default.Register<NotificationMessage>(this, UniqueId, message =>
            {
                if (message.Notification == "Enable")
                {
                    ViewModelQueryPreset.CanOrderInsert = true;
                }
            });
            this.IsVisibleChanged += (sender, e) =>
            {
                // The request is sent only on the change to visible; hiding the view sends
                // nothing.
                if ((bool)e.NewValue)
                {
                    CoreComm.Instance().ReqEntrustPresetList("");
                }
            };
        }

        private void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            CoreComm.Instance().ReqEntrustPresetList("");
        }
    }
}
