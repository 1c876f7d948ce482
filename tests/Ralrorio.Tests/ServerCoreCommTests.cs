using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Comm;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Protocol.Wfatc;
using Ralrorio.TradeServer;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 客户端自己的 CoreComm 经站点表的 TradeSession 连到进程内的替身服务器（127.0.0.1 的空闲端口）：
    /// 登录被拒与被接受，买单改变账户资金。改站点表与登录用户，和其他这样的测试同在 "ConnectionManager" 组里。
    /// </summary>
    [Collection("ConnectionManager")]
    public class ServerCoreCommTests : IDisposable
    {
        /// <summary>
        /// 把站点表会话收到的消息转给 CoreComm；断开不转：CoreComm 在断开时经 Messenger 通知界面，而 Mono 下 Messenger 发不出
        /// </summary>
        private class ForwardingSession : ISession
        {
            private readonly ISession _session;
            private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();

            public ForwardingSession(ISession session)
            {
                _session = session;
                _session.Created += (s, e) => Created?.Invoke(s, e);
                _session.Opened += (s, e) => Opened?.Invoke(s, e);
                _session.MessageReceived += (s, e) => MessageReceived?.Invoke(s, e);
            }

            public event EventHandler<NetEventArgs> Created;
            public event EventHandler<NetEventArgs> Opened;
            public event EventHandler<NetEventArgs> Closed;
            public event EventHandler<NetEventArgs> ConnectTimeout;
            public event EventHandler<NetEventArgs> MessageReceived;
            public event EventHandler<NetEventArgs> ExceptionCaught;

            public bool IsConnected => _session.IsConnected;

            public void Connect()
            {
                _session.Connect();
            }

            public void Close()
            {
                _session.Close();
            }

            public void Write(WfMessage message)
            {
                _session.Write(message);
            }

            public object GetAttribute(string key)
            {
                _attributes.TryGetValue(key, out var value);
                return value;
            }

            public void SetAttribute(string key, object value)
            {
                _attributes[key] = value;
            }
        }

        private class Receiver : CommonViewModel
        {
            public readonly BlockingCollection<WfDataSet> Orders = new BlockingCollection<WfDataSet>();
            public readonly BlockingCollection<WfDataSet> Assets = new BlockingCollection<WfDataSet>();

            public string Id => Identifier;

            public override void ResSpOrderInsert(WfDataSet dataset)
            {
                Orders.Add(dataset);
            }

            public override void ResSpQueryAsset(WfDataSet dataset)
            {
                Assets.Add(dataset);
            }
        }

        private readonly TradeState _state = TradeState.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TradeState.DataFileName));
        private readonly StubServer _server;
        private readonly ISession _session;
        private readonly Receiver _receiver = new Receiver();
        private readonly BlockingCollection<WfMessageUnit> _logins = new BlockingCollection<WfMessageUnit>();

        public ServerCoreCommTests()
        {
            _server = new StubServer(_state);
            _server.Start(0, 0);
            ConnectionManager.Instance().Config.Servers.Single(server => server.ServerName == Constant.AppName).Sites[0].Port = _server.TradePort;
            _session = ConnectionManager.Instance().GetSession(Constant.AppName, "", true);
            CoreComm.Instance().InitTrade(new ForwardingSession(_session));
            // 登录应答 CoreComm 经 Messenger 发给登录界面（Mono 下不能登记 Messenger），测试在会话上看它
            _session.MessageReceived += (s, e) => ((WfMessage)e.Message).MessageUnits.Where(unit => unit.FuncNo == "5A5A").ToList().ForEach(_logins.Add);
            for (var i = 0; i < 100 && !_session.IsConnected; i++)
                Thread.Sleep(50);
        }

        public void Dispose()
        {
            CoreCache.Instance().ClearUserInfo("10000001");
            _receiver.Dispose();
            _session.Close();
            _server.Stop();
        }

        private static T Take<T>(BlockingCollection<T> replies)
        {
            Assert.True(replies.TryTake(out var reply, 5000));
            return reply;
        }

        [Fact]
        public void LoginIsRefusedWithAWrongPasswordAndABuyAfterLoginChangesTheFunds()
        {
            Assert.True(_session.IsConnected);
            CoreComm.Instance().ReqClientLogin("10000001", "wrong", "");
            var refused = Take(_logins);
            Assert.NotEqual(0, refused.ReturnCode);
            Assert.False(string.IsNullOrEmpty(refused.ErrorInfo));

            CoreComm.Instance().ReqClientLogin("10000001", "111111", "");
            for (var i = 0; i < 100 && !CoreCache.Instance().CurrentUserInfo.ContainsKey("MONEY_ACCOUNT"); i++)
                Thread.Sleep(50);
            Assert.Equal("10000001", CoreCache.Instance().CurrentUserInfo["MONEY_ACCOUNT"]);

            _state.PlaceOrder(_state.FindAccount("10000002"), "600001", "2", 100m, 10, "0");
            CoreComm.Instance().ReqSpOrderInsert("600001", 100, 10, "1", "0", _receiver.Id);
            Assert.Equal("1", Take(_receiver.Orders).Value[0]["errs_code"]);
            CoreComm.Instance().ReqSpQueryAsset(_receiver.Id);
            Assert.Equal("499000.00", Take(_receiver.Assets).Value[0]["currentbalance"]);
        }
    }
}
