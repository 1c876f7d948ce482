/*
 * Lets the user change one of two password kinds, picked from a combo box. Enter moves focus from
 * the combo box through the old, new and confirm boxes, and on the last box it submits. Submission
 * checks the new password locally, then sends the old password, new password and confirmation with
 * a type code to CoreComm. The reply comes back in ResClientModifyPwd, which reports the outcome
 * and clears the boxes on success. Changing the kind also clears the boxes.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.Other
{
    /// <summary>
    /// ModifyPwdView.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyPwdView : CommonQuoteView
    {
        public ModifyPwdView() : base()
        {
            InitializeComponent();
            border.BorderBrush = BaseColors.GetBrush(BaseColors.QuoteBorder);
            fieldPwdType.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            fieldOldPwd.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            fieldNewPwd.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);
            fieldNewPwdConfirm.Foreground = BaseColors.GetBrush(BaseColors.QuoteField);

            comboBoxPwdType.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            comboBoxPwdType.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
            passwordBoxOld.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            passwordBoxOld.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
            passwordBoxNew.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            passwordBoxNew.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);
            passwordBoxNewConfirm.Foreground = BaseColors.GetBrush(BaseColors.TradeInput);
            passwordBoxNewConfirm.Background = BaseColors.GetBrush(BaseColors.TradeInputBg);

            // The first entry is selected by default, and the submit step maps it to type code
            // "3".
            comboBoxPwdType.SelectedIndex = 0;
        }

        /// <summary>
        /// Clears only the three password boxes and keeps the selected kind, so the user can retry
        /// with the same kind.
        /// </summary>
        public override void Reset()
        {
            passwordBoxOld.Password = "";
            passwordBoxNew.Password = "";
            passwordBoxNewConfirm.Password = "";
        }

        private void ComboBoxPwdType_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Reset();
        }

        private void comboBoxPwdType_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                passwordBoxOld.Focus();
                passwordBoxOld.SelectAll();
            }
        }

        private void passwordBoxOld_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                passwordBoxNew.Focus();
                passwordBoxNew.SelectAll();
                return;
            }
        }

        private void passwordBoxNew_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                passwordBoxNewConfirm.Focus();
                passwordBoxNewConfirm.SelectAll();
                return;
            }
        }
        private void passwordBoxNewConfirm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // The click handler ignores its sender and event arguments, so passing null runs
                // the same validation and request as the button.
                confirmButton_Click(null, null);
                return;
            }
        }

         private void confirmButton_Click(object sender, RoutedEventArgs e)
        {
            // The pattern accepts only ASCII letters and digits, so "abc123" passes while
            // "abc-123" or a password with a space is rejected.
            string emailPattern = @"^[A-Za-z0-9]*$";
            // Checks run in this order: format, then differs from the old password, then matches
            // the confirmation. The first failure shows a warning, puts focus back in the
            // new-password box with its text selected, and returns without sending anything.
            if (!Regex.IsMatch(passwordBoxNew.Password, emailPattern))
            {
                FXMessageManager.Instance().Show("密码格式不对，请使用大小写字母加数字的组合", "警告", MessageBoxButton.OK,
                    MessageBoxImage.Hand, MsgDirection.None, null);
                passwordBoxNew.Focus();
                passwordBoxNew.SelectAll();
                return;
            }

            if (passwordBoxNew.Password == passwordBoxOld.Password)
            {
                FXMessageManager.Instance().Show("新旧密码不能一样", "警告", MessageBoxButton.OK,
                    MessageBoxImage.Hand, MsgDirection.None, null);
                passwordBoxNew.Focus();
                passwordBoxNew.SelectAll();
                return;
            }

            if(passwordBoxNew.Password != passwordBoxNewConfirm.Password)
            {
                FXMessageManager.Instance().Show("新密码输入不一致", "警告", MessageBoxButton.OK,
                    MessageBoxImage.Hand, MsgDirection.None, null);
                passwordBoxNew.Focus();
                passwordBoxNew.SelectAll();
                return;
            }
            // Index 1 sends "4"; index 0 and any other index, including -1 for no selection, send
            // "3".
            string login_type= comboBoxPwdType.SelectedIndex == 1 ? "4" : "3";
            // This only starts the change, and the result arrives later through
            // ResClientModifyPwd.
            CoreComm.Instance().ReqClientModifyPwd(passwordBoxOld.Password, passwordBoxNew.Password,
                passwordBoxNewConfirm.Password, login_type, "");
        }


        public override void ResClientModifyPwd(WfDataSet dataset)
        {
            base.ResModifyPassword(dataset);

            // The message boxes and the Reset call run inside SynContext.Post because WPF controls
            // may only be used from the thread that owns them.
            SynContext.Post((state) =>
            {
                if (dataset.ReturnCode == 0)
                {
                    // On success the boxes are cleared. The message tells the user that the
                    // pass-through password takes effect only after the trading system reconnects.
                    FXMessageManager.Instance().Show("修改密码成功,穿透密码需要交易系统重连后生效!", "信息", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information, MsgDirection.None, null);
                    Reset();
                }
                else
                {
                    // On failure the server's ErrorInfo text is shown and the entered passwords
                    // are kept so the user can correct them.
                    FXMessageManager.Instance().Show(dataset.ErrorInfo, "警告", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, MsgDirection.None, null);
                }
            }, dataset);
        }
    }
}
