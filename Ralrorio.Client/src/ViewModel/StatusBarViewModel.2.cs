/*
 * Backs a status bar made of a status text, a ShowTrade flag and the list of accounts shown. The
 * constructor creates the account list before calling ResetUserCurrentStatus, which clears that
 * list. The login and account commands do no work themselves; they post messages to MessageCenter
 * for other handlers.
 */
using System.Collections.ObjectModel;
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
		private string _userCurrentStatus;
		private bool _showTrade;
		private ObservableCollection<AccountModel> _accountDataList;

		public string UserCurrentStatus {
			get {
				return this._userCurrentStatus;
			}
			set {
				this._userCurrentStatus = value;
				this.RaisePropertyChanged("UserCurrentStatus");
			}
		}

		public bool ShowTrade {
			get {
				return this._showTrade;
			}
			set {
				this._showTrade = value;
				this.RaisePropertyChanged("ShowTrade");
			}
		}

		public ObservableCollection<AccountModel> AccountDataList {
			get {
				return this._accountDataList;
			}
			set {
				this._accountDataList = value;
				this.RaisePropertyChanged("AccountDataList");
			}
		}

		public ICommand AddTradeLogin
		{
			get {
				return new RelayCommand(() => {
					MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.AddTradeLogin, null));
				});
			}
		}
		public ICommand RemoveTradeLogin
		{
			get {
				return new RelayCommand(() => {
					MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.RemoveTradeLogin, null));
				});
			}
		}

		public ICommand ChangeAccount
		{
			get {
				return new RelayCommand(() => {
					// The switch runs only when the current user info has a fundaccount entry. The
					// result of NextAccount is compared with that entry, and the message is sent
					// only when the two differ, so nothing is sent when NextAccount returns the
					// current account.
					if (CoreCache.Instance().CurrentUserInfo.ContainsKey("fundaccount"))
					{
	                    string nextAccount = CoreCache.Instance().NextAccount();
	                    if (nextAccount != CoreCache.Instance().CurrentUserInfo["fundaccount"])
	                        MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ChangeTradeAccount, nextAccount));
	                }
				});
			}
		}
			
		public StatusBarViewModel ()
		{
			// Must come before ResetUserCurrentStatus, which calls Clear on this list.
			this.AccountDataList = new ObservableCollection<AccountModel>();
			this.ResetUserCurrentStatus();
		}

		/// <summary>
		/// Sets the fixed status text, hides trading and empties the account list.
		/// </summary>
		public void ResetUserCurrentStatus()
		{
			this.UserCurrentStatus = "当前未能获取您的信息";
			this.ShowTrade = false;
			this.AccountDataList.Clear();
		}

		public void RemoveAccount(string account)
		{
			// Matching calls string Equals on each AccountNum, so account must be non-null or the
			// call throws.
			for (int i = 0; i < this.AccountDataList.Count; i++)
			{
				if (account.Equals(AccountDataList[i].AccountNum))
				{
					AccountDataList.RemoveAt(i);
				}
			}
		}
	}
}
