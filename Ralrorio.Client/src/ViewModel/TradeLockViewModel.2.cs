/*
 * Checks a typed account and password against the credentials held in CoreCache and broadcasts an
 * unlock message when they match. All feedback to the user goes through TextTip.
 */
using Ralrorio.Client.ViewModel.Base;
using GalaSoft.MvvmLight;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Base.Core;
using GalaSoft.MvvmLight.Messaging;

namespace Ralrorio.Client.ViewModel
{
    public class TradeLockViewModel : CommonViewModel
    {
        #region 构造函数
        public TradeLockViewModel()
        {
        }
        #endregion

        #region 成员变量
        private string _account;

        private string _password;

        /// <summary>
        /// Feedback text bound to the view. OnSubmit sets it only on failure and does not clear it
        /// on success.
        /// </summary>
        private string _textTip;
        #endregion

        #region 公有属性
        /// <summary>
        /// 账号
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

        /// <summary>
        /// 资金密码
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

        /// <summary>
        /// 提示用户文本框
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
        #endregion

        #region ICommands

        /// <summary>
        /// 锁定登录的命令
        /// </summary>
        public ICommand OnSubmit
        {
            get
            {
                // Each read of OnSubmit builds a new command. The checks run in the order account,
                // password, then match, and the first failure sets TextTip and stops.
                return new RelayCommand(() =>
                {
                    if (string.IsNullOrEmpty(Account))
                    {
                        TextTip = CoreResource.GetString("mes_NotNullAcct");
                        return;
                    }
                    if (string.IsNullOrEmpty(Password))
                    {
                        TextTip = CoreResource.GetString("mes_NotNullPwd");
                        return;
                    }
                    //判断传入的账户和密码对应的字典中的键值对是否匹配
                    if (CoreCache.Instance().AccountPwdList.ContainsKey(Account) && Password == CoreCache.Instance().AccountPwdList[Account])
                    {
                        // The password is compared with ordinal string equality. On a match,
                        // UnLockTrade is sent without a token to recipients of CtrlMessage.
                        Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.UnLockTrade, null));
                    }
                    else
                    {
                        // An unknown account and a wrong password get the same text. The password
                        // is cleared so the user retypes it, while the account is kept.
                        TextTip = "账户密码输入有误，请重新输入！";
                        Password = "";
                    }
                });
            }
        }
        #endregion
    }
}
