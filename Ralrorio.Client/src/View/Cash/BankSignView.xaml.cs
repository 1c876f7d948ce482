/*
 * Hosts the bank signing window and turns the notifications raised by ViewModelBankSign into
 * message boxes. Error and info notifications show only their first string. The finish
 * notification shows a fixed success message, asks CoreComm for the bank sign info again and then
 * closes the window.
 */
using System.Windows;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Threading;

namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// 银行签约
    /// </summary>
    public partial class BankSignView : FXWindow
    {
        public BankSignView()
        {
            InitializeComponent();

            ViewModelBankSign.OnProcessError += (values) =>
            {
                // A null or empty payload is dropped without any message, and only the first
                // string is displayed.
                if (values == null || values.Length <= 0) return;
                // CheckBeginInvokeOnUI runs the callback at once on the UI thread, or queues it
                // there when called from any other thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(values[0], CoreResource.GetString("ERROR_WARNING"), MessageBoxButton.OK, MessageBoxImage.Hand);
                });
            };
            ViewModelBankSign.OnProcessInfo += (values) =>
            {
                if (values == null || values.Length <= 0) return;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(values[0], CoreResource.GetString("APP_TIPS"), MessageBoxButton.OK, MessageBoxImage.Information);
                });
            };
            ViewModelBankSign.OnProcessFinish += FinishedProcess;
        }

        private void FinishedProcess(string[] values)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                FXMessageManager.Instance().Show("CashSignSuc", CoreResource.GetString("APP_TIPS"), MessageBoxButton.OK, MessageBoxImage.Information);
                // The refresh request and Close run in the same queued callback, after the success
                // box returns.
                CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                this.Close();
            });
        }

    }
}
