/*
 * Code-behind for the password-reset window. It turns the view model's error, info and finish
 * events into message boxes on the UI thread. It copies both password boxes into the view model,
 * and it closes on Escape. The finish event shows a fixed success notice and then closes the
 * window.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.Log
{
    /// <summary>
    /// ResetPwd.xaml 的交互逻辑
    /// </summary>
    public partial class ResetPwdWindow
    {
        public ResetPwdWindow()
        {
            InitializeComponent();
            // Only the first string is shown; a null or empty array shows nothing. The info
            // handler below follows the same rule.
            ViewModelResetPwd.OnProcessError += values =>
            {
                if (values == null || values.Length == 0)
                {
                    return;
                }
                DispatcherHelper.CheckBeginInvokeOnUI(() => FXMessageManager.Instance().Show(values[0], CoreResource.GetString("错误"), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None, null));
            };
            ViewModelResetPwd.OnProcessInfo += values =>
               {
                   if (values == null || values.Length == 0)
                   {
                       return;
                   }
                   DispatcherHelper.CheckBeginInvokeOnUI(() => FXMessageManager.Instance().Show(values[0], CoreResource.GetString("消息"), MessageBoxButton.OK, MessageBoxImage.Asterisk, MsgDirection.None, null));
               };
            // The values passed with the finish event are not read, and Close is called right
            // after Show returns.
            ViewModelResetPwd.OnProcessFinish += (values) => DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                FXMessageManager.Instance().Show("账户信息验证成功，请通过邮箱找回登录密码.", CoreResource.GetString("消息"), MessageBoxButton.OK,
                 MessageBoxImage.Asterisk, MsgDirection.None, null);
                this.Close();
            });
        }

        private void PasswordNew_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // Each change copies the box into the view model; the confirm box does the same for
            // NewPasswordAgain.
            ViewModelResetPwd.NewPassword = PasswordNew.Password;
        }

        private void PasswordConfirm_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ViewModelResetPwd.NewPasswordAgain = PasswordConfirm.Password;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape marks the key handled and closes the window, as in the login dialog, before
            // the base handler runs.
            if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
            base.OnKeyDown(e);
        }
    }
}
