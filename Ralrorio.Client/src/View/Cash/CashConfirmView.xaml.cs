/*
 * Confirms a cash in or cash out request. Init copies the business type, bank channel, amount,
 * password and mobile number onto ViewModelCashConfirm and keeps the business name for the title
 * and result text. The view model's error, info and finish events are moved to the UI thread and
 * shown as message boxes. On finish the window reports success using the stored name, requests a
 * fresh cash in/out query through CoreComm and closes itself. Init should run before the finish
 * event fires, or the success text lacks the name.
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
    /// CashConfirmView.xaml 的交互逻辑
    /// </summary>
    public partial class CashConfirmView : FXWindow
    {
        /// <summary>
        /// Business name copied from Init. It stays null until Init runs, and string concatenation
        /// then renders it as empty.
        /// </summary>
        string _bizName;

        public CashConfirmView()
        {
            InitializeComponent();

            // Only the first element of values is shown; a null or empty array shows nothing.
            ViewModelCashConfirm.OnProcessError += delegate(string[] values)
                {
                    if (values != null && values.Length > 0)
                    {
                        GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate 
                        {
                            FXMessageManager.Instance().Show(values[0], CoreResource.GetString("FX_SAT_RALRORIO_ERRORMSG_SVR"), MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                        });
                    }
                };

            ViewModelCashConfirm.OnProcessInfo += delegate(string[] values)
            {
                if (values != null && values.Length > 0)
                {
                    GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString("FX_SAT_RALRORIO_QUOTE_MARKET_MESSAGE"), MessageBoxButton.OK, MessageBoxImage.Information, MsgDirection.None);
                    });
                }
            };

            ViewModelCashConfirm.OnProcessFinish += delegate(string[] values)
            {
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(delegate
                {
                    // If GetName returns "X" for the business type, the text is "X" followed by
                    // the fixed success suffix.
                    FXMessageManager.Instance().Show(_bizName + "申请已经成功",
                        CoreResource.GetString("FX_SAT_RALRORIO_QUOTE_MARKET_MESSAGE"), MessageBoxButton.OK, MessageBoxImage.Information, MsgDirection.None);


                    // Refreshes the cash in/out records after success, before the window closes.
                    CoreComm.Instance().ReqClientCashInOutQuery(null, "");

                    this.Close();
                });
            };
        }

        /// <summary>
        /// Stores the values as given, without checks; occurBalance is kept as a string.
        /// </summary>
        public void Init(EnumCashInOut bizCash,     string bankChannel, string occurBalance, 
                                    string password, string mobileTel)
        {
            // Title and _bizName both come from GetName, so the window title and the success text
            // name the same business.
            Title = bizCash.GetName();
            _bizName = bizCash.GetName();
            ViewModelCashConfirm.BizCash = bizCash;
            ViewModelCashConfirm.BankChannel = bankChannel;
            ViewModelCashConfirm.OccurBalance = occurBalance;
            ViewModelCashConfirm.Password = password;
            ViewModelCashConfirm.MobileTel = mobileTel;
        }
    }
}
