/*
 * Builds the main window title from a fixed base, chosen by application type, joined to the status
 * bar's current user status. A handler on the status bar's PropertyChanged event keeps the title
 * current. Two commands forward requests to MessageCenter: one adds another trade login, and one
 * switches to the next cached account.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.Core;
using System;
using Ralrorio.Expression.Model;
using System.ComponentModel;
namespace Ralrorio.Client.ViewModel
{
    public class MainWindowViewModel : ViewModelBase
    {
        /// <summary>
        /// _baseTitle is readonly, so it can be set only here. If AppType is neither BkTrade nor
        /// BkIndex, it stays null and the title starts with the separator, because string
        /// concatenation treats null as empty.
        /// </summary>
        public MainWindowViewModel()
        {
            if (Ralrorio.Base.Properties.Settings.Default.AppType == Ralrorio.Base.Common.AppType.BkTrade)
            {
                this._baseTitle = "金立方期货系统";
            }
            else if (Ralrorio.Base.Properties.Settings.Default.AppType == Ralrorio.Base.Common.AppType.BkIndex)
            {
                this._baseTitle = "金立方期货系统";
            }
            this.AppTitle = _baseTitle + "—" + ViewModelLocator.StatusBarStatic.UserCurrentStatus;
            ViewModelLocator.StatusBarStatic.PropertyChanged += new PropertyChangedEventHandler(UserCurrentStatus_PropertyChanged);
        }

        #region Properties

        private bool _showTrade;

        private string _appTitle;
        private readonly string _baseTitle;
        private Window _owner;

        /// <summary>
        /// This is a plain field-backed property that raises no change notification, unlike
        /// AppTitle and ShowTrade.
        /// </summary>
        public Window Owner
        {
            get { return _owner;  }
            set { _owner = value; }
        }

        public string AppTitle
        {
            get
            {
                return this._appTitle;
            }
            set
            {
                this._appTitle = value;
                this.RaisePropertyChanged("AppTitle");
            }
        }

        public bool ShowTrade
        {
            get
            {
                return this._showTrade;
            }
            set
            {
                this._showTrade = value;
                this.RaisePropertyChanged("ShowTrade");
            }
        }
      

        #endregion

        #region Commands

        public ICommand MultiAccountLogin
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.AddTradeLogin, null));
                    }
                 );
            }
        }

        /// <summary>
        /// Acts only while CurrentUserInfo has an "account" key. NextAccount supplies the
        /// candidate, and a ChangeTradeAccount message is sent only when it differs from the
        /// current account.
        /// </summary>
        public ICommand ChangeAccount
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        if (CoreCache.Instance().CurrentUserInfo.ContainsKey("account"))
                        {
                            string account = CoreCache.Instance().NextAccount();
                            if (account != CoreCache.Instance().CurrentUserInfo["account"])
                            {
                                MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ChangeTradeAccount, account));
                            }
                        }
                    }
                 );
            }
        }


        /// <summary>
        /// Only changes to UserCurrentStatus rebuild the title; other status bar property changes
        /// are ignored.
        /// </summary>
        private void UserCurrentStatus_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName.Equals("UserCurrentStatus"))
            {
                this.AppTitle = this._baseTitle + "—" + ViewModelLocator.StatusBarStatic.UserCurrentStatus;
            }
        }

        #endregion
    }
}
