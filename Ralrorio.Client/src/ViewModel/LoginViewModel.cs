/*
 * Drives the login form: it holds the account, the password, the code the user typed and the code
 * the system generated. When the submit command runs, it checks these in order, sends the login
 * request through CoreComm and disables submit. Replies arrive as WfDataSet messages on the
 * default Messenger, and OnGotMessage passes only login replies to ResClientLogin. ResClientLogin
 * reports success or failure, re-enables submit and, on success, records the account in the
 * comma-separated history in Settings. The view is asked for a fresh code through a
 * CreateIdentifyingCode notification and is told to continue through a LoginCorrect notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.Properties;
using System.Collections.ObjectModel;

namespace Ralrorio.Client.ViewModel
{
    public class LoginViewModel : ViewModel.Base.CommonViewModel
    {
        #region MessageToken
        
        /// <summary>
        /// Notification text sent after a successful login reply; receivers match against this
        /// constant.
        /// </summary>
        public const String LoginCorrect = "loginCorrect";

        /// <summary>
        /// Notification text sent whenever the typed code is rejected or the login fails, asking
        /// for a new code to be generated.
        /// </summary>
        public const String CreateIdentifyingCode = "createIdentifyingCode";

        #endregion
        #region 账户登录

        private string _account;
        /// <summary>
        /// 账户
        /// </summary>
        public string Account
        {
            get
            {
                return _account;
            }
            set
            {
                _account = value;
                RaisePropertyChanged("Account");
            }
        }

        private string _password;
        /// <summary>
        /// 密码
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                RaisePropertyChanged("Password");
            }
        }
        
        private string _identifyingCode;
        /// <summary>
        /// 用户输入的验证码
        /// </summary>
        public string IdentifyingCode
        {
            get
            {
                return _identifyingCode;
            }
            set
            {
                _identifyingCode = value;
                RaisePropertyChanged("IdentifyingCode");
            }
        }

        /// <summary>
        /// Raises no change notification; in this class it is only read by the submit check.
        /// </summary>
        private String identifyingCodeReal;
        /// <summary>
        /// 系统生成的验证码
        /// </summary>
        public String IdentifyingCodeReal
        {
            get
            {
                return identifyingCodeReal;
            }
            set
            {
                identifyingCodeReal = value;
            }
        }

        private string _textTip;
        /// <summary>
        /// 登录状态
        /// </summary>
        public string TextTip
        {
            get
            {
                return _textTip;
            }
            set
            {
                _textTip = value;
                RaisePropertyChanged("TextTip");
            }
        }

        private bool _submitEnabled;
        /// <summary>
        /// 提交按钮是否可用
        /// </summary>
        public bool SubmitEnabled
        {
            get
            {
                return _submitEnabled;
            }
            set
            {
                _submitEnabled = value;
                RaisePropertyChanged("SubmitEnabled");
            }
        }

        /// <summary>
        /// 账户登录命令
        /// </summary>
        public ICommand OnSubmit
        {
            get
            {   
                // Each get returns a new RelayCommand with no CanExecute, so SubmitEnabled is what
                // stops repeated submits. The checks run in order and the first failure sets
                // TextTip and stops; for example, with both account and password empty, only the
                // account message shows.
                return new RelayCommand(() =>
                {
                    //登录检查
                    if (String.IsNullOrEmpty(Account))
                    {
                        TextTip = CoreResource.GetString("Login_AccountNeeded");
                        return;
                    }

                    if (String.IsNullOrEmpty(Password))
                    {
                        TextTip = CoreResource.GetString("Login_PwdNeeded");
                        return;
                    }

                    if (String.IsNullOrEmpty(IdentifyingCode))
                    {
                        TextTip = CoreResource.GetString("Login_IdentifyingCodeNeeded");
                        return;
                    }

                    // Exact, case-sensitive comparison. On a mismatch the typed code is cleared
                    // and a new one is requested, while the account and password are kept; if
                    // IdentifyingCodeReal is null, any non-empty input fails here.
                    if (IdentifyingCodeReal != IdentifyingCode)
                    {
                        TextTip = "验证码错误";
                        IdentifyingCode = string.Empty;
                        Messenger.Default.Send(new NotificationMessage(CreateIdentifyingCode), this);
                        return;
                    }

                    // The third argument is sent as an empty string. Submit stays disabled until
                    // ResClientLogin handles the reply and turns it back on.
                    CoreComm.Instance().ReqClientLogin(Account, Password, "");
                    //按钮设为不可用
                    SubmitEnabled = false;
                });
            }
        }
           

        /// <summary>
        /// 客户端登陆
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResClientLogin(WfDataSet dataset)
        {
            base.ResClientLogin(dataset);
            // ReturnCode 0 is the success case, which expects the first row of Value to carry
            // "UserID". Submit is re-enabled after either branch.
            if (dataset.ReturnCode == 0)
            {
                TextTip = CoreResource.GetString("Login_Success"); //登录成功
                // Stores the UserID only when IsRememberAccount is set and clears it otherwise;
                // the constructor uses this value to prefill Account next time.
                Settings.Default.RememberAccount = Settings.Default.IsRememberAccount ? dataset.Value[0]["UserID"] : String.Empty;
                Messenger.Default.Send(new NotificationMessage(LoginViewModel.LoginCorrect), this);
                AddHisAccountList(dataset.Value[0]["UserID"]);
            }
            else
            {
                // Failure keeps the account but clears the password and the typed code, then asks
                // for a new code.
                TextTip = dataset.ErrorInfo; //登录失败
                Password = String.Empty;
                IdentifyingCode = String.Empty;
                Messenger.Default.Send(new NotificationMessage(CreateIdentifyingCode), this);
            }

            //按钮设为可用
            SubmitEnabled = true;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public LoginViewModel()
        {
            //获取上次登陆账户
            Account = Settings.Default.RememberAccount;
            // Registration for WfDataSet messages follows, so replies sent after construction
            // reach OnGotMessage.
            SubmitEnabled = true;
            //消息队列
            Messenger.Default.Register<WfDataSet>(this, OnGotMessage);
            //获取历史账户
            string[] list = Settings.Default.HisAccountList.Split(',');
            // Empty pieces are dropped because the stored list ends with a comma: "a,b," splits
            // into "a", "b" and "", giving ["a","b"].
            this.HisAccountList = new ObservableCollection<string>(list.Where(t => !String.IsNullOrEmpty(t)).ToList());
        }
        #endregion

        #region ------------历史登陆账户------------
        /// <summary>
        /// The view-facing list, filled once in the constructor; its setter raises no change
        /// notification.
        /// </summary>
        private ObservableCollection<string> hisAccountList;
        public ObservableCollection<string> HisAccountList
        {
            get { return hisAccountList; }
            set { hisAccountList = value; }
        }

        /// <summary>
        /// 增加历史账户
        /// </summary>
        /// <param name="account"></param>
        private void AddHisAccountList(String account)
        {
            // Rebuilds the stored history with this account first and without duplicates. For
            // example, "a,b," with account b becomes "b,a,", and an empty history with account a
            // becomes "a,".
            String oldUsers = Settings.Default.HisAccountList;
            String newUsers = "";
            if (string.IsNullOrEmpty(oldUsers))
            {
                newUsers += account;
                newUsers += ",";
            }
            else
            {
                List<String> oldUserList = oldUsers.Split(',').Where(t => !String.IsNullOrEmpty(t)).ToList();
                if (oldUserList.Contains(account))
                    oldUserList.Remove(account);
                oldUserList.Insert(0, account);
                foreach (var user in oldUserList)
                {
                    newUsers += user;
                    newUsers += ",";
                }
            }

            Settings.Default.HisAccountList = newUsers;
            // Also puts the current Password into CoreCache.AccountPwdList under this account,
            // replacing any earlier entry.
            CoreCache.Instance().AccountPwdList[account] = this.Password;
        }

        /// <summary>
        /// Removes the account from the collection, then rewrites the stored list from the
        /// collection, so the settings follow its order. If the removed account was the remembered
        /// one, both Account and RememberAccount are cleared.
        /// </summary>
        public void DeleteHisAccount(String account)
        {
            HisAccountList.Remove(account);
            String newUsers = "";
            foreach (var user in HisAccountList)
            {
                newUsers += user;
                newUsers += ",";
            }

            Settings.Default.HisAccountList = newUsers;

            if (account == Settings.Default.RememberAccount)
            {
                Account = "";
                Settings.Default.RememberAccount = "";
            }
        }
        #endregion

        /// <summary>
        /// Only replies whose FuncNo is AccountLogon are handled; every other WfDataSet message is
        /// ignored here.
        /// </summary>
        private void OnGotMessage(WfDataSet dataSet)
        {
            if (dataSet.FuncNo == CoreConst.AccountLogon)
            {
                ResClientLogin(dataSet);
            }
        }
    }
}
