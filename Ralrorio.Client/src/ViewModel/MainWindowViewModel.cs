/*
 * Supplies the main window's title and two account-switching commands. The title is the base
 * title, a dash and the status bar's UserCurrentStatus. It is set in the constructor and rebuilt
 * whenever that property changes. Both commands hand a control message to MessageCenter: one to
 * add another trade login and one to switch to the next cached account.
 */
using System;
using GalaSoft.MvvmLight;
using System.Windows.Input;
using System.Windows;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using GalaSoft.MvvmLight.Command;

namespace Ralrorio.Client.ViewModel
{
    public class MainWindowViewModel : ViewModelBase
    {
        #region 程序标题

        /// <summary>
        /// 父级窗口
        /// </summary>
        private Window owner;

        /// <summary>
        /// 父级窗口
        /// </summary>
        public Window Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        private string _appTitle;
        /// <summary>
        /// 最顶层应用标题
        /// </summary>
        public string AppTitle
        {
            get
            {
                return _appTitle;
            }
            set
            {
                _appTitle = value;
                RaisePropertyChanged("AppTitle");
            }
        }

        /// <summary>
        /// 基础标题
        /// </summary>
        private readonly string _baseTitle;
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public MainWindowViewModel()
        {
            // Both recognised AppType values give the same base title. Any other value leaves
            // _baseTitle null, which concatenates as empty, so the title then starts with "-".
            if (Ralrorio.Base.Properties.Settings.Default.AppType == "liyun")
            {
                _baseTitle = "Qkt客户端";
            }
            else if (Ralrorio.Base.Properties.Settings.Default.AppType == "zjhb")
            {
                _baseTitle = "Qkt客户端";
            }

            AppTitle = _baseTitle + "-" + ViewModelLocator.StatusBarStatic.UserCurrentStatus;
            
            // The handler is attached to the shared status bar object, and only UserCurrentStatus
            // changes rebuild the title.
            ViewModelLocator.StatusBarStatic.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName.Equals("UserCurrentStatus"))
                {
                    AppTitle = _baseTitle + "-" + ViewModelLocator.StatusBarStatic.UserCurrentStatus;
                }
            };
        }

        /// <summary>
        /// Plain bindable flag that raises a change notification when set.
        /// </summary>
        private bool _showTrade;
        /// <summary>
        /// 显示交易面板信息
        /// </summary>
        public bool ShowTrade
        {
            get
            {
                return _showTrade;
            }
            set
            {
                _showTrade = value;
                RaisePropertyChanged("ShowTrade");
            }
        }

        #region 多账户登录
        /// <summary>
        /// 登录一个新的账户
        /// </summary>
        public ICommand MultiAccountLogin
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Posts an AddTradeLogin message with a null payload; what happens next is up
                    // to MessageCenter's handlers.
                    Ralrorio.Base.Core.MessageCenter.Instance().GotMessage(Ralrorio.Base.Common.CtrlMessage.CreateMessage(Ralrorio.Base.Common.MessageType.AddTradeLogin, null));
                });;
            }
        }

        /// <summary>
        /// 切换账户（切换账户的时候，默认从最后一个登陆账户开始）
        /// </summary>
        public ICommand ChangeAccount
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Does nothing until CurrentUserInfo holds a UserID. NextAccount chooses the
                    // candidate, and no message is sent when it returns the current UserID.
                    if (CoreCache.Instance().CurrentUserInfo.ContainsKey("UserID"))
                    {
                        String next_account = CoreCache.Instance().NextAccount();
                        if (next_account != CoreCache.Instance().CurrentUserInfo["UserID"])
                            Ralrorio.Base.Core.MessageCenter.Instance().GotMessage(Ralrorio.Base.Common.CtrlMessage.CreateMessage(Ralrorio.Base.Common.MessageType.ChangeTradeAccount, next_account));
                    }
                });;
            }
        }
        #endregion
    }
}
