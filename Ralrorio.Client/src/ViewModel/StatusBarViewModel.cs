/*
 * Keeps the status bar's state: a login status text, a ShowTrade flag and an observable list of
 * AccountModel entries. The commands only post MessageCenter messages for adding or removing a
 * trade login and for switching to the account CoreCache picks next. ResetUserCurrentStatus
 * restores the logged-out text, clears the flag and empties the list, and RemoveAccount drops
 * entries by account number.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Model;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel
{
    public class StatusBarViewModel : ViewModelBase
    {
        #region Fields
        private string _userCurrentStatus;
        private bool _showTrade;
        /// <summary>
        /// An ObservableCollection, so adding or removing entries updates bound lists without
        /// replacing the property.
        /// </summary>
        private ObservableCollection<AccountModel> _accountDataList;
        #endregion

        #region Properties
        public string UserCurrentStatus
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _userCurrentStatus; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _userCurrentStatus = value;
                RaisePropertyChanged("UserCurrentStatus");
            }
        }

        public bool ShowTrade
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _showTrade; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _showTrade = value;
                RaisePropertyChanged("ShowTrade");
            }
        }

        public ObservableCollection<AccountModel> AccountDataList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _accountDataList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _accountDataList = value;
                RaisePropertyChanged("AccountDataList");
            }
        }
         #endregion

        #region Commands
        public ICommand AddTradeLogin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(() =>
            {
                MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.AddTradeLogin, null));
            });
        }

        public ICommand RemoveTradeLogin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(() =>
            {
                MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.RemoveTradeLogin, null));
            });
        }

        /// <summary>
        /// Does nothing when CurrentUserInfo has no "accno" key. Otherwise it asks CoreCache for
        /// the next account and posts ChangeTradeAccount with that number as payload only if it
        /// differs from the current one; if NextAccount returns the current accno, no message is
        /// sent.
        /// </summary>
        public ICommand ChangeAccount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(() =>
            {
                if (CoreCache.Instance().CurrentUserInfo.ContainsKey("accno"))
                {
                    string nextAccount = CoreCache.Instance().NextAccount();
                    if (nextAccount != CoreCache.Instance().CurrentUserInfo["accno"])
                        MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ChangeTradeAccount, nextAccount));
                }
            });
        }
        #endregion

        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatusBarViewModel()
        {
            // The list must be created before ResetUserCurrentStatus, because that method calls
            // Clear on it and would throw on a null collection.
            AccountDataList = new ObservableCollection<AccountModel>();
            ResetUserCurrentStatus();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetUserCurrentStatus()
        {
            // The status text is read from the resource table under key "Tip8", so its wording
            // depends on the loaded resources.
            UserCurrentStatus = CoreResource.GetString("Tip8");//没有登录
            ShowTrade = false;
             AccountDataList.Clear();
        }

        /// <summary>
        /// 移除某个Account
        /// </summary>
        /// <param name="account">资金帐号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAccount(string account)
        {
            // Entries are matched by string.Equals, an ordinal, case-sensitive comparison against
            // each AccountModel's AccountNum.
            for (int i = 0; i < AccountDataList.Count; i++)
            {
                if (account.Equals(AccountDataList[i].AccountNum))
                {
                    AccountDataList.RemoveAt(i);
                }
            }
        }

    }


}
