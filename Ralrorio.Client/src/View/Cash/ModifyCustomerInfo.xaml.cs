/*
 * Connects a window for changing a customer's bank-signing details to its view model. Error and
 * info events show the first string of their array in a UI-thread message box. Finish shows
 * INFO_PROCESSFINISH, calls ReqClientBankSignInfo and closes the window. Init copies the channel,
 * card number and mobile number from a BankSignInfo into the view model, and sets ShowOldMobile
 * from the organisation flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Command;
using System.Windows.Controls.Primitives;
using Ralrorio.Expression;
using Ralrorio.Client.View;
using Ralrorio.Client.ViewModel;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Base.Util;
using System.Windows.Media.Animation;
using Ralrorio.Client.ViewModel.Base;
using GalaSoft.MvvmLight.Threading;





namespace Ralrorio.Client.View.Cash
{
    /// <summary>
    /// ModifyCustomerInfo.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyCustomerInfo : FXWindow
    {
        public ModifyCustomerInfo()
        {
            InitializeComponent();

            ViewModelModifyCustomerInfo.OnProcessError += delegate(string[] values)
            {
                // Only values[0] is used. A null or empty array is ignored silently.
                if (values != null && values.Length != 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString(CoreResource.ERROR_INFO), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                    });
                }
            };

            ViewModelModifyCustomerInfo.OnProcessInfo += delegate(string[] values)
            {
                if (values != null && values.Length != 0)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        FXMessageManager.Instance().Show(values[0], CoreResource.GetString(CoreResource.SHOW_INFO), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                    });
                }
            };

            ViewModelModifyCustomerInfo.OnProcessFinish += delegate(string[] values)
            {
                // The finish handler never reads values and needs no null check.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FXMessageManager.Instance().Show(CoreResource.INFO_PROCESSFINISH, CoreResource.GetString(CoreResource.SHOW_INFO), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None);
                    CoreComm.Instance().ReqClientBankSignInfo(null, null, "");
                    // Close comes after the notice and the ReqClientBankSignInfo call, all in the
                    // same UI-thread action.
                    this.Close();
                });
            };
        }

        #region Methods

        /// <summary>
        ///  初始化银行签约信息
        /// </summary>
        /// <param name="signInfo"></param>
        public void Init(BankSignInfo signInfo)
        {
            // signInfo must not be null. Reading it throws NullReferenceException before any
            // view-model property is set.
            this.ViewModelModifyCustomerInfo.BankChannel = signInfo.BankChannel;
            // The sign info's BankCardNo is stored in the view model's BankAcctNo property.
            this.ViewModelModifyCustomerInfo.BankAcctNo = signInfo.BankCardNo;
            this.ViewModelModifyCustomerInfo.MobileTel = signInfo.MobileTel;
            // The test calls Equals on EnumOrgFlag.Person's GetValue() result, so OrganFlag must
            // match in both value and runtime type. A Person flag sets ShowOldMobile to false and
            // returns early. Any other flag, including null, falls through and sets it to true.
            if (EnumOrgFlag.Person.GetValue().Equals(signInfo.OrganFlag))
            {
                this.ViewModelModifyCustomerInfo.ShowOldMobile = false;
                return;
            }
            this.ViewModelModifyCustomerInfo.ShowOldMobile = true;
        }

        #endregion
    }
}
