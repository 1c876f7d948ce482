/*
 * Backs a lock screen that unlocks trading once the user enters a login account and its password
 * again. OnSubmit checks both fields in turn and shows a localized hint for the first problem it
 * finds. It then compares the password with the one CoreCache holds for that account and, on a
 * match, broadcasts UnLockTrade for other components to act on.
 */
using System.Text;
using Ralrorio.Base.Util;
using Ralrorio.Base.Core;
using Ralrorio.Quote.Core;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System.Windows;
using System.Windows.Input;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.Core;
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel.Base;

namespace Ralrorio.Client.ViewModel
{
    public class TradeLockViewModel : CommonViewModel
    {
        #region 字段 属性

        #region Account 登录账号

        private string _account;
        /// <summary>
        /// 登录账号
        /// </summary>
        public string Account
        {
            get { return _account; }
            set
            {
                _account = value;
                this.RaisePropertyChanged("Account");
            }
        }
        #endregion

        #region Password 登录密码

        private string _password;
        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                this.RaisePropertyChanged("Password");
            }
        }
        #endregion

        #region TextTip 文字提示

        private string _textTip;
        /// <summary>
        /// 文字提示
        /// </summary>
        public string TextTip
        {
            get { return _textTip; }
            set
            {
                _textTip = value;
                this.RaisePropertyChanged("TextTip");
            }
        }
        #endregion

        #endregion

        #region 构造函数 初始化

        #region void TradeLockViewModel()

        /// <summary>
        /// 初始化 TradeLockViewModel 类的新实例
        /// </summary>
        public TradeLockViewModel()
        {

        }

        #endregion

        #endregion

        #region 事件处理

        #region ICommand OnSubmit

        /// <summary>
        /// 成为提交命令
        /// </summary>
        public ICommand OnSubmit
        {
            get
            {
                // Each get builds a new RelayCommand with no CanExecute, so submit is always
                // enabled and every check happens inside the action.
                return new RelayCommand(() =>
                {
                    // The checks run in order and stop at the first failure, so an empty account
                    // shows the account hint even when the password is empty too.
                    if (string.IsNullOrEmpty(Account))
                    {
                        TextTip = CoreResource.GetString("TradelockView_TextTip_Account");
                        return;
                    }

                    if (string.IsNullOrEmpty(Password))
                    {
                        TextTip = CoreResource.GetString("TradelockView_TextTip_Password");
                        return;
                    }

                    // ContainsKey guards the indexer; an unknown account and a wrong password
                    // reach the same branch and share one hint.
                    if (CoreCache.Instance().AccountPwdList.ContainsKey(Account) &&
                        Password == CoreCache.Instance().AccountPwdList[Account])
                    {
                        // The message carries no token, so every recipient registered for
                        // CtrlMessage receives it; this view model leaves its own fields as they
                        // are.
                        Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.UnLockTrade));
                    }
                    else
                    {
                        TextTip = CoreResource.GetString("TradelockView_TextTip_AccountErrorOrPasswordError");
                        // Clearing through the property raises PropertyChanged, so the bound
                        // password input empties while Account stays for another try.
                        Password = "";
                    }
                });
            }
        }

        #endregion

        #endregion
    }
}
