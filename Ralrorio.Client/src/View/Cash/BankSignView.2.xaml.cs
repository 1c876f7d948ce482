/*
 * Shows the bank signing window and turns the outcome events raised by ViewModelBankSign into
 * message boxes on the UI thread. Error and info events display only the first string of their
 * array. A finished signing shows a fixed success message, asks CoreComm to request the client's
 * bank signing info again, and then closes the window.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Expression.Controls;
using Ralrorio.Base.Core;
using Ralrorio.Expression;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// BankSignView.xaml 的交互逻辑
    /// </summary>
    public partial class BankSignView : FXWindow
    {
        public BankSignView()
        {
            InitializeComponent();

            // A null or empty array is dropped silently; for an array such as ["msg", "x"] only
            // "msg" is shown and later entries are ignored.
            ViewModelBankSign.OnProcessError += delegate(string[] values)
            {
                if (values != null && values.Length > 0)
                {
                    // CheckBeginInvokeOnUI runs the delegate at once when already on the UI thread
                    // and otherwise queues it there, so the event may be raised from any thread.
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate 
                    {

                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString("FX_SAT_RALRORIO_ERRORMSG_SVR"), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                    });
                }
            };

            ViewModelBankSign.OnProcessInfo += delegate(string[] values)
            {
                if (values != null && values.Length > 0)
                {
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate 
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString("FX_SAT_RALRORIO_QUOTE_MARKET_MESSAGE"), MessageBoxButton.OK, MessageBoxImage.Information, MsgDirection.None);
                     });
                }
            };

            ViewModelBankSign.OnProcessFinish += delegate(string[] values)
            {
                // Unlike the error and info handlers, this one never reads values, so the finish
                // event needs no payload.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate
                {
                    FXMessageManager.Instance().Show("签约申请已经成功", CoreResource.GetString("FX_SAT_RALRORIO_QUOTE_MARKET_MESSAGE"), MessageBoxButton.OK, MessageBoxImage.Information, MsgDirection.None);

                    // Asks for the bank signing info again after success, before the window
                    // closes.
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");

                    this.Close();
                });
            };
        }
    }
}
