/*
 * Connects a bank-signing window to its view model. The constructor subscribes three callbacks
 * that turn the view model's error, info and finish events into message boxes on the UI thread. On
 * finish the window shows a success notice, calls ReqClientBankSignInfo with null, null and an
 * empty string, and then closes itself. Double-clicking a branch entry copies its data context
 * into BranchSelected and runs ShowBranchSearchCommand.
 */
using System.Windows;
using System.Windows.Input;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;
using Ralrorio.Expression;
using Ralrorio.Client.ViewModel.Base;
using GalaSoft.MvvmLight.Threading;
namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// BankSignCebView.xaml 的交互逻辑
    /// </summary>
    public partial class BankSignCebView : FXWindow
    {
        public BankSignCebView()
        {
            InitializeComponent();

            // Only the first string is displayed. A null or empty array produces no message.
            ViewModelBankSign.OnProcessError += delegate(string[] values)
            {
                if (values != null && values.Length != 0)
                {
                    // CheckBeginInvokeOnUI runs the action at once when already on the UI thread
                    // and otherwise queues it to the dispatcher, so the view model can raise these
                    // events from any thread.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString(CoreResource.ERROR_INFO), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                    });
                }
            };

            ViewModelBankSign.OnProcessInfo += delegate(string[] values)
            {
                if (values != null && values.Length != 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString(CoreResource.SHOW_INFO), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                    });
                }
            };

            ViewModelBankSign.OnProcessFinish +=delegate(string[] values)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The text comes from INFO_BANKSIGN_SUCC rather than from values, so the array
                    // passed to this handler is never read.
                    FXMessageManager.Instance().Show(CoreResource.INFO_BANKSIGN_SUCC, CoreResource.GetString(CoreResource.SHOW_INFO), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                    // Close runs last in the same UI-thread action, after the notice is shown and
                    // ReqClientBankSignInfo has been called.
                    this.Close();
                });
            };
        }

        #region Events

        /// <summary>
        /// 支行列表双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnListBoxItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.ListBoxItem item = sender as System.Windows.Controls.ListBoxItem;
            if (item != null)
            {
                object obj = item.DataContext;
                // The direct cast throws InvalidCastException if the item's DataContext is not a
                // NameValuePair. A sender that is not a ListBoxItem does nothing.
                this.ViewModelBankSign.BranchSelected = (NameValuePair)obj;
                // The command receives false as its parameter, right after BranchSelected is set.
                this.ViewModelBankSign.ShowBranchSearchCommand.Execute(false);
            }
        }

        #endregion
    }
}
