/*
 * Connects a window for changing the bank account number to its view model, whose error, info and
 * finish events become message boxes raised on the UI thread. On finish it shows
 * INFO_PROCESSFINISH, calls ReqClientBankSignInfo with null, null and an empty string, and closes
 * itself. Init only copies a bank channel and a mobile number into the view model.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Expression.Controls;
using Ralrorio.Expression;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using GalaSoft.MvvmLight.Threading;


namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// ModifyBankAcctNo.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyBankAcctNo : FXWindow
    {
        public ModifyBankAcctNo()
        {
            InitializeComponent();
            //绑定回调函数
            ViewModelModifyBankAcctNo.OnProcessError += delegate(string[] values)
            {
                // The handler gets a string array but shows only element 0. Null or empty arrays
                // produce no message.
                if (values != null && values.Length != 0)
                {
                    // Marshalling through CheckBeginInvokeOnUI lets the view model raise the event
                    // from a worker thread without touching UI objects off the dispatcher.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString(CoreResource.ERROR_INFO), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                    });
                }
            };

            ViewModelModifyBankAcctNo.OnProcessInfo += delegate(string[] values)
            {
                if (values != null && values.Length != 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString(CoreResource.SHOW_INFO), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                    });
                }
            };

            ViewModelModifyBankAcctNo.OnProcessFinish += delegate(string[] values)
            {
                // The values argument is ignored here. The message shown is always
                // INFO_PROCESSFINISH.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(CoreResource.INFO_PROCESSFINISH, CoreResource.GetString(CoreResource.SHOW_INFO), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                    // The window closes inside the UI-thread action, after ReqClientBankSignInfo
                    // has been called.
                    this.Close();
                });
            };
        }

        #region Methods

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="bankChannel"></param>
        /// <param name="mobileTel"></param>
        public void Init(string bankChannel, string mobileTel)
        {
            // Both strings are stored exactly as given, including null. No validation happens in
            // this method.
            this.ViewModelModifyBankAcctNo.BankChannel = bankChannel;
            this.ViewModelModifyBankAcctNo.MobileTel = mobileTel;
        }

        #endregion
    }
}
