using System.Windows;
using System.Windows.Controls;

namespace Ralrorio.Client.View.Other
{
    /// <summary>
    /// TradeLockView.xaml 的交互逻辑：交易锁定时盖在交易面板上，输入登录账号与密码解锁
    /// </summary>
    public partial class TradeLockView : UserControl
    {
        public TradeLockView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示或隐藏锁定界面；每次显示时清空上次输入的密码与提示
        /// </summary>
        /// <param name="show"></param>
        public void SetLockViewShow(bool show)
        {
            if (show)
            {
                PasswordBoxLock.Clear();
                ViewModelTradeLock.TextTip = "";
            }
        }

        /// <summary>
        /// 密码框不能绑定，输入时把密码交给视图模型
        /// </summary>
        private void PasswordBoxLock_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModelTradeLock.Password = PasswordBoxLock.Password;
        }
    }
}
