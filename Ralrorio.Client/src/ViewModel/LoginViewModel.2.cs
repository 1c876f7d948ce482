/*
 * Drives a login form: bound properties hold the account, the password, and the entered and
 * expected identifying code. The submit command checks these locally, then calls ReqClientLogin
 * and disables submit. The reply comes back as a WfDataSet over the MvvmLight messenger and is
 * handled in ResClientLogin, which restores submit and signals the view with LoginCorrect or
 * CreateIdentifyingCode. Past accounts are stored as one comma-separated settings string, which is
 * loaded into HisAccountList here and rewritten by AddHisAccountList and DeleteHisAccount.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Base.Core;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.ViewModel
{
    public class LoginViewModel : CommonViewModel
    {
        public LoginViewModel()
        {
            Account = Client.Properties.Settings.Default.RememberAccount;
            SubmitEnabled = true;

            // This instance receives every WfDataSet sent on the default messenger, but it acts
            // only on replies whose FuncNo is the login request.
            Messenger.Default.Register<WfDataSet>(this, (dataSet) =>
            {
                if (dataSet.FuncNo == FuncConst.ReqClientLogin)
                {
                    this.ResClientLogin(dataSet);
                }
            }
            );

           
            // Splitting "a,b," leaves a trailing empty entry, and an empty setting gives one empty
            // entry; the filter drops both.
            var tempStrList = Client.Properties.Settings.Default.HisAccountList.Split(',');
            HisAccountList = new ObservableCollection<string>(tempStrList.Where(t=>!string.IsNullOrEmpty(t)).ToList());
        }

        /// <summary>
        /// Notification texts sent to the view: LoginCorrect after a successful reply,
        /// CreateIdentifyingCode after a failed reply or a code mismatch.
        /// </summary>
        public const string LoginCorrect = "loginCorrect";
        public const string CreateIdentifyingCode = "createIdentifyingCode";




        private string _account;
        public string Account
        {
            get
            {
                return this._account;
            }
            set
            {
                this._account = value;
                this.RaisePropertyChanged("Account");
            }
        }
        private string _password;
        public string Password
        {
            get
            {
                return this._password;
            }
            set
            {
                this._password = value;
                this.RaisePropertyChanged("Password");
            }
        }
        private string _identifyingCode;
        public string IdentifyingCode
        {
            get
            {
                return this._identifyingCode;
            }
            set
            {
                this._identifyingCode = value;
                this.RaisePropertyChanged("IdentifyingCode");
            }
        }
        /// <summary>
        /// This is the value that DoSubmit compares the typed code against. Unlike the other
        /// properties, its setter raises no change notification.
        /// </summary>
        private string _identifyingCodeReal;
        public string IdentifyingCodeReal
        {
            get
            {
                return this._identifyingCodeReal;
            }
            set
            {
                this._identifyingCodeReal = value;
            }
        }

        private string _textTip;
        public string TextTip
        {
            get
            {
                return this._textTip;
            }
            set
            {
                this._textTip = value;
                this.RaisePropertyChanged("TextTip");
            }
        }

        private bool _submitEnabled;
        public bool SubmitEnabled
        {
            get
            {
                return this._submitEnabled;
            }
            set
            {
                this._submitEnabled = value; this.RaisePropertyChanged("SubmitEnabled");
            }
        }
        private ObservableCollection<string> _hisAccountList;
        public ObservableCollection<string> HisAccountList
        {
            get
            {
                return this._hisAccountList;
            }
            set
            {
                this._hisAccountList = value;
            }
        }
        /// <summary>
        /// A new RelayCommand is built on every get, without CanExecute, so repeat submits are
        /// gated only through SubmitEnabled.
        /// </summary>
        public ICommand OnSubmit
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        DoSubmit();
                    });
            }
        }

        /// <summary>
        /// A ReturnCode of 0 counts as success, and the account is then read from the first row of
        /// dataset.Value. RememberAccount gets that account only when IsRememberAccount is set;
        /// otherwise it is cleared. On failure the password and code are emptied so they must be
        /// retyped.
        /// </summary>
        public override void ResClientLogin(WfDataSet dataset)
        {
            base.ResClientLogin(dataset);
            if (dataset.ReturnCode == 0)
            {

                TextTip = CoreResource.GetString("presslogin");

                Client.Properties.Settings.Default.RememberAccount = Client.Properties.Settings.Default.IsRememberAccount ? dataset.Value[0]["account"] : string.Empty;

                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(LoginCorrect), this);
                this.AddHisAccountList(dataset.Value[0]["account"]);
            }
            else
            {
                TextTip = dataset.ErrorInfo;

                Password = string.Empty;
                IdentifyingCode = string.Empty;
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(CreateIdentifyingCode), this);
            }
            // This runs on both branches and re-enables the submit button that DoSubmit disabled.
            SubmitEnabled = true;
        }
        /// <summary>
        /// Keeps the stored list most recent first with no duplicates, each entry followed by a
        /// comma. For example, stored "b,a," with account "a" gives [b,a], then "a" moves to the
        /// front, producing "a,b,". An empty store gives "a,".
        /// </summary>
        private void AddHisAccountList(string account)
        {
            string oldList = Properties.Settings.Default.HisAccountList;

            string newList = "";

            if (string.IsNullOrEmpty(oldList))
            {
                newList += account;
                newList += ",";
            }
            else
            {
                List<string> li = oldList.Split(',').Where(t=>!string.IsNullOrEmpty(t)).ToList();
                if (li.Contains(account))
                    li.Remove(account);

                li.Insert(0, account);

                foreach (string s in li)
                {
                    newList += s;
                    newList += ",";
                }

            }

            Properties.Settings.Default.HisAccountList = newList;


            // The password typed for this login is cached under the account name, replacing any
            // earlier entry.
            CoreCache.Instance().AccountPwdList[account] = Password;


        }

        /// <summary>
        /// Removes the account from the bound collection first and rebuilds the settings string
        /// from it, so the stored order follows the collection. Deleting the remembered account
        /// also clears Account.
        /// </summary>
        public void DeleteHisAccount(string account)
        {
            this.HisAccountList.Remove(account);
            string newList = "";
            foreach (string s in HisAccountList)
            {
                newList += s;
                newList += ",";
            }
            Properties.Settings.Default.HisAccountList = newList;

            if (account == Properties.Settings.Default.RememberAccount)
            {
                Account = "";
                Properties.Settings.Default.RememberAccount = "";

            }

        }

        /// <summary>
        /// The checks run in order: account, password, code, then the code match. The first failure
        /// sets TextTip and returns, so only one message shows at a time.
        /// </summary>
        private void DoSubmit()
        {
            if (string.IsNullOrEmpty(Account))
            {
                TextTip = CoreResource.GetString("textTipNullAccount");
                return;
            }

            if (string.IsNullOrEmpty(Password))
            {
                TextTip = CoreResource.GetString("textTipNullPassword");
                return;
            }

            if (string.IsNullOrEmpty(IdentifyingCode))
            {
                TextTip = CoreResource.GetString("textTipNullIdentifyingCode");
                return;
            }

            // The comparison is exact and case-sensitive. On a mismatch only the typed code is
            // cleared, while account and password stay.
            if (IdentifyingCodeReal != IdentifyingCode)
            {
                TextTip = "验证码错误";
                IdentifyingCode = String.Empty;

                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(CreateIdentifyingCode), this);
                return;
            }

            // Submit stays disabled until ResClientLogin handles the reply.
            CoreComm.Instance().ReqClientLogin(this.Account, this.Password, "");
            SubmitEnabled = false;

        }
    }
}
