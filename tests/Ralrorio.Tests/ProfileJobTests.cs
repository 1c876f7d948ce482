/*
 * These tests drive the client's view models and CoreComm requests against the shared test server
 * in ClientHarness, and check that what comes back matches the server's account state. Work that
 * touches view models runs on the UI thread through _client.Ui, and asynchronous results are
 * polled with WaitFor. Several tests change the server-side Account and restore it in finally, so
 * later tests see the original values even when an assert fails. The constructor logs out and
 * creates a Receiver that collects replies. Reply takes the oldest matching reply off that list.
 * Dispose unregisters messenger handlers, disposes every model, and logs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Api;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Comm.Config;
using Ralrorio.TradeServer;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 积分与等级、积分解冻、改密码、改资料、经纪人、公告、意见反馈、股本信息、通讯设置与交易锁定，对替身服务器
    /// </summary>
    [Collection("ConnectionManager")]
    public class ProfileJobTests : IDisposable
    {
        /// <summary>
        /// 代替改密码、改资料、经纪人、股本信息与意见反馈界面收应答（这些界面是控件，Mono 建不了），应答在界面线程上到达
        /// </summary>
        private class Receiver : CommonViewModel
        {
            /// <summary>
            /// Each override below appends the arriving reply in arrival order. Entries stay here
            /// until Reply removes them, so replies the test never asks for simply accumulate until
            /// disposal.
            /// </summary>
            public readonly List<WfDataSet> Replies = new List<WfDataSet>();

            /// <summary>
            /// Each of these overrides routes one reply type into Replies, so a test can pick it
            /// out by FuncNo instead of depending on a real view.
            /// </summary>
            public override void ResClientModifyPwd(WfDataSet dataset) => Replies.Add(dataset);

            public override void ResModifyClientInfo(WfDataSet dataset) => Replies.Add(dataset);

            public override void ResQueryUserInfo(WfDataSet dataset) => Replies.Add(dataset);

            public override void ResQueryClientBroker(WfDataSet dataset) => Replies.Add(dataset);

            public override void ResLoad(WfDataSet dataset) => Replies.Add(dataset);

            public override void ResQueryShareInfo(WfDataSet dataset) => Replies.Add(dataset);

            public override void ResSuggest(WfDataSet dataset) => Replies.Add(dataset);
        }

        /// <summary>
        /// This is a process-wide singleton. The xUnit collection attribute makes tests in the
        /// "ConnectionManager" collection run one after another, so they never share this client
        /// concurrently.
        /// </summary>
        private readonly ClientHarness _client = ClientHarness.Instance;
        private readonly Receiver _receiver;
        /// <summary>
        /// This holds every model created through Model; Dispose disposes them on the UI thread in
        /// creation order.
        /// </summary>
        private readonly List<IDisposable> _models = new List<IDisposable>();
        private readonly Account _account;

        public ProfileJobTests()
        {
            // The test logs out first so it starts logged out, whatever the previous test left
            // behind.
            _client.Logout();
            _receiver = _client.Ui(() => new Receiver());
            // This is the server-side account object. Tests change its fields to decide what the
            // server will answer.
            _account = _client.State.FindAccount("10000001");
        }

        public void Dispose()
        {
            // This removes the handlers the notice and unlock tests registered with this instance
            // as recipient, so they cannot fire during later tests.
            _client.Ui(() => Messenger.Default.Unregister(this));
            _client.Ui(() => _receiver.Dispose());
            foreach (var model in _models)
                _client.Ui(() => model.Dispose());
            _client.Logout();
        }

        /// <summary>
        /// The model is created on the UI thread and recorded for disposal before being returned.
        /// </summary>
        private T Model<T>(Func<T> create) where T : IDisposable
        {
            var model = _client.Ui(create);
            _models.Add(model);
            return model;
        }

        /// <summary>
        /// 在界面线程上执行命令属性所包的方法体
        /// </summary>
        private void Command(object viewModel, string property, params object[] parameter)
        {
            _client.Ui(() => ClientHarness.Command(viewModel, property, parameter));
        }

        /// <summary>
        /// 等到收到该功能号的应答
        /// </summary>
        private WfDataSet Reply(string funcNo)
        {
            // WaitFor returning false means the reply never came, which fails the test. The
            // matching reply is then removed on the UI thread. A second Reply for the same
            // function number therefore needs a new reply, as in the notice test.
            Assert.True(_client.WaitFor(() => _receiver.Replies.Any(reply => reply.FuncNo == funcNo)), "没有收到应答 " + funcNo);
            return _client.Ui(() =>
            {
                var reply = _receiver.Replies.First(r => r.FuncNo == funcNo);
                _receiver.Replies.Remove(reply);
                return reply;
            });
        }

        /// <summary>
        /// 如登录窗口：填账户、密码与验证码后提交；返回登录界面的提示
        /// </summary>
        private string LoginThroughTheLoginWindow(string account, string password)
        {
            var login = Model(() => new LoginViewModel());
            _client.Ui(() =>
            {
                // The shown code and the expected code are set to the same value so the
                // verification-code check passes.
                login.IdentifyingCodeReal = login.IdentifyingCode = "0123";
                login.Account = account;
                login.Password = password;
            });
            Command(login, "OnSubmit");
            // SubmitEnabled becoming true is taken as the sign that the login answered; the tip
            // read next is the window's message for that answer.
            Assert.True(_client.WaitFor(() => login.SubmitEnabled), "登录没有应答");
            return _client.Ui(() => login.TextTip);
        }

        /// <summary>
        /// 等登录完成（用户已缓存、价格单位已到）
        /// </summary>
        private void WaitLoggedIn(string account)
        {
            // Both conditions must hold: MONEY_ACCOUNT equals the account, and at least one price
            // unit has arrived.
            Assert.True(_client.WaitFor(() => CoreCache.Instance().CurrentUserInfo.TryGetValue("MONEY_ACCOUNT", out var current) && current == account
                && CoreCache.Instance().PriceUnitList.Count > 0), "登录没有完成");
        }

        [Fact]
        public void ScoreAndLevelComeFromTheServersState()
        {
            // The original level and score are saved here and put back in finally.
            var level = _account.Info["assetlevel"];
            var enable = _account.EnableScore;
            _account.Info["assetlevel"] = "3";
            _account.EnableScore = 1234m;
            try
            {
                _client.Login("10000001", "111111");
                var score = Model(() => new QueryScoreViewModel());

                Command(score, "ReqQuery");

                // An EnableScore of 1234m must be displayed as "1234.00", with two decimals.
                Assert.True(_client.WaitFor(() => score.AssetLevel == "3" && score.EnableIntegral == "1234.00"), "积分与等级没有显示");
                // The frozen and overdue values are compared with TradeState.Money's formatting of
                // the server's own values.
                Assert.Equal(TradeState.Money(_account.FrozenScore), _client.Ui(() => score.FrozenIntegral));
                Assert.Equal(TradeState.Money(_account.OverdueScore), _client.Ui(() => score.OverdueIntegral));
                Assert.False(string.IsNullOrEmpty(_client.Ui(() => score.AllAvgAsset)));
            }
            finally
            {
                _account.Info["assetlevel"] = level;
                _account.EnableScore = enable;
            }
        }

        [Fact]
        public void ScoreUnfreezeListsTheServersRowsLeavingOutExchangeType2AndNumbersTheRest()
        {
            var rows = _account.ScoreUnfreeze;
            // There are three rows. The first has EXCH_TYPE "2" and must be dropped. rows[0] is
            // kept, and the assertions expect its stockCode to be 600001. The third is kept as
            // 600003.
            _account.ScoreUnfreeze = new List<Dictionary<string, string>>
            {
                new Dictionary<string, string> { ["EXCH_TYPE"] = "2", ["stockCode"] = "600002" },
                rows[0],
                new Dictionary<string, string> { ["stockCode"] = "600003", ["LeftIntegralValue"] = "7" },
            };
            try
            {
                _client.Login("10000001", "111111");
                var unfreeze = Model(() => new QueryScoreUnfreezeViewModel());

                Command(unfreeze, "ReqQuery");

                Assert.True(_client.WaitFor(() => unfreeze.ScoreUnfreezeCollection.Count > 0), "积分解冻没有显示");
                var shown = _client.Ui(() => unfreeze.ScoreUnfreezeCollection.ToList());
                Assert.Equal(new[] { "600001", "600003" }, shown.Select(row => row.StockCode));
                // Index counts only the rows that are kept, so it reads 1, 2 rather than 2, 3.
                Assert.Equal(new[] { "1", "2" }, shown.Select(row => row.Index));
                Assert.Equal(rows[0]["LeftIntegralValue"], shown[0].LeftIntegralValue);
            }
            finally
            {
                _account.ScoreUnfreeze = rows;
            }
        }

        [Fact]
        public void PasswordChangeMakesTheOldPasswordFailAtTheNextLogin()
        {
            try
            {
                _client.Login("10000001", "111111");
                // 改密码界面校验后所发的请求：交易密码（类型 3）
                _client.Ui(() => CoreComm.Instance().ReqClientModifyPwd("111111", "abc123", "abc123", "3", ""));
                // A return code of 0 on 756C means the server accepted the change.
                Assert.Equal(0, Reply("756C").ReturnCode);
                _client.Logout();

                // The old password is now refused with the login window's error tip, and no user
                // is cached.
                Assert.Equal("账户或密码错误", LoginThroughTheLoginWindow("10000001", "111111"));
                Assert.False(_client.Ui(() => CoreCache.Instance().CurrentUserInfo.ContainsKey("MONEY_ACCOUNT")));
                // LoginThroughTheLoginWindow returns on the window's answer, so WaitLoggedIn then
                // waits for the user and price units to be cached.
                LoginThroughTheLoginWindow("10000001", "abc123");
                WaitLoggedIn("10000001");

                // 原密码不对时不改
                _client.Ui(() => CoreComm.Instance().ReqClientModifyPwd("111111", "xyz789", "xyz789", "3", ""));
                // When the old password is wrong, the return code is non-zero and the server keeps
                // abc123.
                Assert.NotEqual(0, Reply("756C").ReturnCode);
                Assert.Equal("abc123", _account.Password);
            }
            finally
            {
                // The server password is reset so later tests can log in with 111111.
                _account.Password = "111111";
            }
        }

        [Fact]
        public void ModifiedInfoIsStoredAndQueriedBack()
        {
            // A copy of Info is taken because the modify request writes into the server's
            // dictionary; finally replaces it with this copy.
            var info = new Dictionary<string, string>(_account.Info);
            try
            {
                _client.Login("10000001", "111111");
                // 改资料界面所发的五项
                var fields = new Dictionary<string, object>
                {
                    ["ClientPhone"] = "010-60000000",
                    ["ClientMobile"] = "13911112222",
                    ["ClientZipcode"] = "100000",
                    ["ClientEmail"] = "new@example.com",
                    ["ClientAddress"] = "北京市新地址",
                };
                var expected = fields.ToList();
                _client.Ui(() => CoreComm.Instance().ReqModifyClientInfo(fields, ""));
                Assert.Equal(0, Reply("74FA").ReturnCode);

                _client.Ui(() => CoreComm.Instance().ReqQueryUserInfo(""));
                // The queried user row must carry every modified value under the same key.
                var row = Reply(FuncType.FUNC_GET_USER_INFO).Value[0];
                foreach (var field in expected)
                    Assert.Equal(field.Value, row[field.Key]);
                // ClientName was not among the modified fields, so it keeps the server's value.
                Assert.Equal("张明", row["ClientName"]);
            }
            finally
            {
                _account.Info = info;
            }
        }

        [Fact]
        public void BrokerInfoComesFromTheServersState()
        {
            _client.Login("10000001", "111111");

            _client.Ui(() => CoreComm.Instance().ReqQueryClientBroker(""));

            // The broker query answers with function number 755E; the first row is compared field
            // by field with the account's Info.
            var row = Reply("755E").Value[0];
            Assert.Equal(_account.Info["broker_name"], row["broker_name"]);
            Assert.Equal(_account.Info["broker_phone"], row["broker_phone"]);
            Assert.Equal(_account.Info["branch_name"], row["branch_name"]);
        }

        [Fact]
        public void TheNoticeOfTheLoadReplyReachesNoticeViewModelUntilItIsHiddenForTheDay()
        {
            var notice = Model(() => new NoticeViewModel());
            var shown = new List<string>();
            // 公告窗口以它的视图模型为令牌收公告
            _client.Ui(() => Messenger.Default.Register<NotificationMessage>(this, notice, message => shown.Add(message.Notification)));
            try
            {
                // 连上公共服务器时发的请求，无须登录
                _client.Ui(() => CoreComm.Instance().ReqLoad());

                // The load request needs no login; the notice arrives through the messenger.
                Assert.True(_client.WaitFor(() => shown.Count > 0), "公告没有到达");
                // The expected text is the server's notice HTML passed through
                // ConvertExtendedASCII.
                Assert.Equal(NoticeViewModel.ConvertExtendedASCII(_client.State.Notice.Html), shown[0]);

                // 勾选“今日不再显示”后关窗，同一公告当天不再送出
                _client.Ui(() => notice.Save(true));
                // This consumes the load reply from the first request, which Receiver also
                // collected, so the next Reply waits for the second request's reply.
                Reply(CommonFuncNo.Load);
                _client.Ui(() => CoreComm.Instance().ReqLoad());
                Reply(CommonFuncNo.Load);
                // By the time the second load reply is in, any notice would already have been
                // sent. The count staying at 1 shows the hidden notice was not sent again.
                Assert.Equal(1, _client.Ui(() => shown.Count));
            }
            finally
            {
                // Clearing ShowNoticeFlag lets the notice show again in later tests.
                _client.Ui(() => Client.Properties.Settings.Default.ShowNoticeFlag = "");
            }
        }

        [Fact]
        public void ASuggestionIsStoredByTheServer()
        {
            _client.Ui(() => CoreComm.Instance().ReqSuggest("希望增加夜间主题"));

            Assert.Equal("0", Reply(CommonFuncNo.Suggest).ErrorNo);
            // The server stores the suggestion followed by a suffix, so only the prefix is
            // compared, ordinally.
            Assert.Contains(_client.State.Suggestions, suggestion => suggestion.StartsWith("希望增加夜间主题-客户端唯一码-", StringComparison.Ordinal));
        }

        [Fact]
        public void ShareInfoGivesOneKeyAndValuePerPage()
        {
            _client.Ui(() => CoreComm.Instance().ReqQueryShareInfo("600001"));

            // Data is a list of dictionaries, one per page. Pages are compared in order as
            // "key=value" strings.
            var pages = ((List<object>)Reply(CommonFuncNo.QueryShareInfo).Data).Cast<Dictionary<string, object>>().ToList();
            Assert.Equal(_client.State.ShareInfo["600001"].Select(page => page["key"] + "=" + page["value"]),
                pages.Select(page => page["key"] + "=" + page["value"]));
        }

        [Fact]
        public void SiteSetListsTheSitesDisconnectsAndRatesTheirSpeed()
        {
            // The wrapper lets Dispose call Cleanup on this model.
            var sites = Model(() => new CommSetDisposable());
            var rows = _client.Ui(() => sites.Model.SiteItems.ToList());
            // Single also asserts that exactly one row belongs to the common server. That row must
            // point at the loopback host and the harness's port.
            var common = rows.Single(row => row.ServerName == Constant.AppCommonName);
            Assert.Equal("127.0.0.1", common.Host);
            Assert.Equal(_client.Server.CommonPort, common.Port);
            Assert.True(rows.All(row => row.IsConnected));

            Command(sites.Model, "TestSpeed");
            var ratings = new[] { "CommSet.TestSpeed.Excellent", "CommSet.TestSpeed.Common", "CommSet.TestSpeed.Poor" }.Select(CoreResource.GetString).ToList();
            // Every row, including the common server's, must end with one of the three ratings.
            Assert.True(_client.WaitFor(() => rows.All(row => ratings.Contains(row.RoundtripTime))), "测速没有给出结果");

            // 断开所选站点：站点表的连接状态写回该行
            Command(sites.Model, "DisConnect", common);
            // Disconnecting writes the new state back into the same row object.
            Assert.True(_client.WaitFor(() => !common.IsConnected), "没有断开");
            // The test reconnects through ConnectionManager directly and expects the row to show
            // connected again.
            Comm.Connection.ConnectionManager.Instance().GetSession(Constant.AppCommonName, "", false).Connect();
            Assert.True(_client.WaitFor(() => common.IsConnected), "没有重连");
            // 重连后自动请求加载资料
            Reply(CommonFuncNo.Load);
        }

        [Fact]
        public void SpeedTestShowsASiteThatRefusesAsFailed()
        {
            // Port 0 lets the OS pick a free port. Stopping the listener leaves that port closed,
            // so connections to it are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var refusing = new ServerItem { ServerName = "SpeedTestRefused", Sites = { new SiteItem { SiteName = "本机", Host = "127.0.0.1", Port = port } } };
            // The shared config's server list is changed, and finally removes the added server.
            var servers = Comm.Connection.ConnectionManager.Instance().Config.Servers;
            servers.Add(refusing);
            try
            {
                var sites = Model(() => new CommSetDisposable());
                var row = _client.Ui(() => sites.Model.SiteItems.Single(item => item.ServerName == refusing.ServerName));
                Command(sites.Model, "TestSpeed");
                // A refused connection is rated as a connect timeout.
                Assert.True(_client.WaitFor(() => row.RoundtripTime == CoreResource.GetString("CommSet.TestSpeed.ConnectTimeout")), "拒绝连接的站点没有测速结果");
            }
            finally
            {
                servers.Remove(refusing);
            }
        }

        [Fact]
        public void UnlockAcceptsTheLoginPasswordAndRefusesAnother()
        {
            var unlocked = new List<CtrlMessage>();
            // This handler is registered with this instance as recipient and is unregistered in
            // Dispose.
            _client.Ui(() => Messenger.Default.Register<CtrlMessage>(this, message => unlocked.Add(message)));
            LoginThroughTheLoginWindow("10000001", "111111");
            WaitLoggedIn("10000001");
            var lockView = Model(() => new TradeLockViewModel());

            _client.Ui(() =>
            {
                lockView.Account = "10000001";
                lockView.Password = "222222";
            });
            Command(lockView, "OnSubmit");
            // The checks run right after Command with no wait, so the password check finishes
            // inside the command. A wrong password shows the error tip, clears the password and
            // sends no message.
            Assert.Equal(CoreResource.GetString("TradelockView_TextTip_AccountErrorOrPasswordError"), _client.Ui(() => lockView.TextTip));
            Assert.Equal("", _client.Ui(() => lockView.Password));
            Assert.Empty(_client.Ui(() => unlocked.ToList()));

            _client.Ui(() => lockView.Password = "111111");
            Command(lockView, "OnSubmit");
            // The correct login password sends exactly one CtrlMessage, of type UnLockTrade.
            Assert.Equal(MessageType.UnLockTrade, Assert.Single(_client.Ui(() => unlocked.ToList())).Type);
        }

        /// <summary>
        /// CommSetViewModel 不是 CommonViewModel，包一层以便测试结束时一并处理
        /// </summary>
        private class CommSetDisposable : IDisposable
        {
            /// <summary>
            /// Tests create this wrapper inside Model, so the view model is constructed on the UI
            /// thread.
            /// </summary>
            public readonly CommSetViewModel Model = new CommSetViewModel();

            public void Dispose() => Model.Cleanup();
        }
    }
}
