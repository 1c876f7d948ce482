/*
 * Exercises the login and password-reset view models against the trade server. A static handler
 * registered once with MessageCenter records the control messages a main window would receive, and
 * each test registers for the login model's NotificationMessages so success and failure appear as
 * notifications. Every test starts and ends logged out, and Dispose unregisters and disposes the
 * login model so it stops reacting to later logins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 登录界面的视图模型对替身服务器登录；找回密码的视图模型取短信验证码并重置密码
    /// </summary>
    [Collection("ConnectionManager")]
    public class LoginJobTests : IDisposable
    {
        /// <summary>
        /// 主窗口收到的控制消息（如 AddTradeContainer）
        /// </summary>
        private class MainWindowStandIn : IMessageHandler
        {
            /// <summary>
            /// Public so tests can read it; the constructor clears it before each test.
            /// </summary>
            public readonly List<CtrlMessage> Messages = new List<CtrlMessage>();

            public void HandleMessage(CtrlMessage message) => Messages.Add(message);
        }

        /// <summary>
        /// Static and registered in the static constructor, so one handler serves every test;
        /// nothing unregisters it, which is why each test clears its messages instead.
        /// </summary>
        private static readonly MainWindowStandIn MainWindow = new MainWindowStandIn();

        static LoginJobTests()
        {
            MessageCenter.Instance().RegisterHandler(MainWindow);
        }

        private readonly ClientHarness _client = ClientHarness.Instance;
        private readonly LoginViewModel _login;
        private readonly List<string> _notifications = new List<string>();

        public LoginJobTests()
        {
            // Logs out first so a session left by another test class can't satisfy the assertions.
            _client.Logout();
            _login = _client.Ui(() => new LoginViewModel());
            // 登录窗口以视图模型为令牌收通知：成功时关窗，失败时重画验证码
            _client.Ui(() => Messenger.Default.Register<NotificationMessage>(this, _login, message => _notifications.Add(message.Notification)));
            _client.Ui(() => MainWindow.Messages.Clear());
        }

        public void Dispose()
        {
            // Drops the notification registration the constructor made with this as recipient.
            _client.Ui(() => Messenger.Default.Unregister(this));
            _client.Ui(() => Messenger.Default.Unregister(_login));
            _client.Ui(() => _login.Dispose());
            _client.Logout();
        }

        /// <summary>
        /// 如登录窗口：填账户、密码与所画的验证码后提交
        /// </summary>
        private void Submit(string account, string password, string code = "0123")
        {
            _client.Ui(() =>
            {
                // IdentifyingCodeReal is the code the window drew; fixing it lets the default code
                // pass and any other, such as 9999, fail the check.
                _login.IdentifyingCodeReal = "0123";
                _login.Account = account;
                _login.Password = password;
                _login.IdentifyingCode = code;
                // Runs the body of the OnSubmit command by name.
                ClientHarness.Command(_login, "OnSubmit");
            });
        }


        [Fact]
        public void RightPasswordCachesTheUserUnderEveryKeyOpensTheTradePanelAndClosesTheWindow()
        {
            Submit("10000001", "111111");
            Assert.True(_client.WaitFor(() => _notifications.Contains(CommonMessage.FocusClearAccount)), "登录窗口没有收到成功通知");

            var user = _client.Ui(() => new Dictionary<string, string>(CoreCache.Instance().CurrentUserInfo));
            // The same account number must be cached under each of these keys.
            foreach (var key in new[] { "MONEY_ACCOUNT", "AccountID", "Account", "UserID", "accno", "trader", "3E8" })
                Assert.Equal("10000001", user[key]);
            Assert.Equal("张明", user["AccountName"]);
            var panel = _client.Ui(() => MainWindow.Messages.Single(m => m.Type == MessageType.AddTradeContainer));
            Assert.Equal("10000001", panel.Data);
            Assert.Equal("登录成功", _client.Ui(() => _login.TextTip));
            // The password is cached per account after the login.
            Assert.Equal("111111", _client.Ui(() => CoreCache.Instance().AccountPwdList["10000001"]));
        }

        [Fact]
        public void AClosedLoginWindowsModelNoLongerAnswersALaterLogin()
        {
            Submit("10000001", "111111");
            Assert.True(_client.WaitFor(() => _notifications.Contains(CommonMessage.FocusClearAccount)), "登录窗口没有收到成功通知");
            // 登录窗口关闭时释放其视图模型（FXWindow.OnClosed）
            _client.Ui(() => _login.Dispose());

            // A second model as a new login window would build; the wrong password makes the
            // server answer with an error.
            var next = _client.Ui(() => new LoginViewModel());
            try
            {
                _client.Ui(() =>
                {
                    next.IdentifyingCodeReal = next.IdentifyingCode = "0123";
                    next.Account = "10000002";
                    next.Password = "wrong";
                    ClientHarness.Command(next, "OnSubmit");
                });
                Assert.True(_client.WaitFor(() => next.TextTip == "账户或密码错误"), "后一次登录没有应答");
                // The disposed model still showing its own success text proves it ignored the
                // later reply.
                Assert.Equal("登录成功", _client.Ui(() => _login.TextTip));
            }
            finally
            {
                _client.Ui(() => next.Dispose());
            }
        }

        [Fact]
        public void WrongPasswordShowsTheServersErrorAndRedrawsTheCaptcha()
        {
            Submit("10000001", "wrong");
            // The Close notification is what the window uses to redraw the captcha after a failed
            // login.
            Assert.True(_client.WaitFor(() => _notifications.Contains(CommonMessage.Close)), "验证码没有重画");

            Assert.Equal("账户或密码错误", _client.Ui(() => _login.TextTip));
            // A failed login clears the password but leaves the submit button enabled and caches
            // no user.
            Assert.Equal("", _client.Ui(() => _login.Password));
            Assert.True(_client.Ui(() => _login.SubmitEnabled));
            Assert.False(_client.Ui(() => CoreCache.Instance().CurrentUserInfo.ContainsKey("AccountID")));
        }

        [Fact]
        public void EmptyAccountOrWrongCaptchaIsRefusedBeforeAnyRequest()
        {
            Submit("", "111111");
            Assert.Equal("请输入账号!", _client.Ui(() => _login.TextTip));

            Submit("10000001", "111111", "9999");
            Assert.Equal("验证码错误", _client.Ui(() => _login.TextTip));
            // Only one Close in total: the empty account is refused without any notification, the
            // wrong captcha sends one.
            Assert.Equal(new[] { CommonMessage.Close }, _client.Ui(() => _notifications.ToArray()));

            // 发出请求时提交按钮才变为不可用
            Assert.True(_client.Ui(() => _login.SubmitEnabled));
            // A short wait that must time out, showing no login was sent and no user was cached.
            Assert.False(_client.WaitFor(() => CoreCache.Instance().CurrentUserInfo.ContainsKey("AccountID"), 500));
        }
    
        [Fact]
        public void ResetPasswordWithTheSmsCodeSetsThePasswordOfTheChosenType()
        {
            // The server's own account object, so the resets can be checked on its fields
            // directly.
            var account = _client.State.FindAccount("10000002");
            var finished = false;
            var reset = _client.Ui(() => new ResetPwdViewModel { MobileTel = "13900000002" });
            reset.OnProcessFinish += values => finished = true;
            // 取验证码，按类型（PasswordTypes 中的序号：0 资金密码、1 交易密码）提交
            void Reset(int type, string password)
            {
                finished = false;
                _client.Ui(() => ClientHarness.Command(reset, "GetSmsCode"));
                // SmsCodes maps the token the client received to the code the server issued, which
                // is entered below.
                Assert.True(_client.WaitFor(() => reset.SmsEnabled && reset.SmsToken != null), "没有收到短信令牌");
                _client.Ui(() =>
                {
                    reset.ClientId = "10000002";
                    reset.IdKind = reset.IdKinds[0];
                    reset.IdNo = "310101199202020022";
                    reset.PasswordType = reset.PasswordTypes[type];
                    reset.NewPassword = reset.NewPasswordAgain = password;
                    reset.SmsVerifyCode = _client.State.SmsCodes[reset.SmsToken];
                    ClientHarness.Command(reset, "OnSubmit");
                });
                Assert.True(_client.WaitFor(() => finished), "重置密码没有完成");
            }
            try
            {
                Reset(0, "444444");
                // Each reset changes only the chosen type: type 0 sets FundPassword and leaves
                // Password, type 1 the reverse.
                Assert.Equal("444444", account.FundPassword);
                Assert.Equal("222222", account.Password);
                Reset(1, "333333");
                Assert.Equal("333333", account.Password);
                Assert.Equal("444444", account.FundPassword);
            }
            finally
            {
                // Restores both passwords even when an assertion failed, so later tests logging in
                // as this account find them unchanged.
                account.Password = account.FundPassword = "222222";
                _client.Ui(() => reset.Dispose());
            }
        }
    }
}
