/*
 * Drives the client's CoreComm through ClientHarness against the server and checks what comes
 * back. Login replies reach the Receiver through the MvvmLight Messenger, and order and asset
 * replies reach it through its overrides. Each kind goes into its own blocking queue, which the
 * test drains with a five-second timeout. Calls on CoreComm and on the receiver go through
 * _client.Ui, and the harness is logged out before and after every test.
 */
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
    /// 客户端自己的 CoreComm 连到替身服务器：登录被拒与被接受，买单改变账户资金
    /// </summary>
    [Collection("ConnectionManager")]
    public class ServerCoreCommTests : IDisposable
    {
        private class Receiver : CommonViewModel
        {
            /// <summary>
            /// Filled from the default Messenger, so it takes any WfDataSet sent there while this
            /// receiver is registered, not only login replies.
            /// </summary>
            public readonly BlockingCollection<WfDataSet> Logins = new BlockingCollection<WfDataSet>();
            public readonly BlockingCollection<WfDataSet> Orders = new BlockingCollection<WfDataSet>();
            public readonly BlockingCollection<WfDataSet> Assets = new BlockingCollection<WfDataSet>();

            public Receiver()
            {
                // 登录应答由 CoreComm 经 Messenger 发给 ITradeAccept，如同发给登录界面
                GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<WfDataSet>(this, Logins.Add);
            }

            /// <summary>
            /// Exposes the protected Identifier so the test can pass it to ReqSpOrderInsert and
            /// ReqSpQueryAsset, whose replies are expected in the overrides below.
            /// </summary>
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

        private readonly ClientHarness _client = ClientHarness.Instance;
        private readonly Receiver _receiver;

        public ServerCoreCommTests()
        {
            _client.Logout();
            _receiver = _client.Ui(() => new Receiver());
        }

        public void Dispose()
        {
            _client.Ui(() => GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(_receiver));
            _client.Ui(() => _receiver.Dispose());
            _client.Logout();
        }

        private static T Take<T>(BlockingCollection<T> replies)
        {
            // Fails the test if nothing arrives within 5000 ms instead of blocking forever.
            Assert.True(replies.TryTake(out var reply, 5000));
            return reply;
        }

        [Fact]
        public void LoginIsRefusedWithAWrongPasswordAndABuyAfterLoginChangesTheFunds()
        {
            _client.Ui(() => CoreComm.Instance().ReqClientLogin("10000001", "wrong", ""));
            var refused = Take(_receiver.Logins);
            Assert.NotEqual(0, refused.ReturnCode);
            Assert.False(string.IsNullOrEmpty(refused.ErrorInfo));

            _client.Login("10000001", "111111");
            var state = _client.State;
            var before = state.FindAccount("10000001").Balance;
            // Puts a sell ("2") of 10 at 100 from account 10000002 straight into the server state,
            // so the client's buy ("1") of the same size and price has something to cross.
            state.PlaceOrder(state.FindAccount("10000002"), "600001", "2", 100m, 10, "0");
            _client.Ui(() => CoreComm.Instance().ReqSpOrderInsert("600001", 100, 10, "1", "0", _receiver.Id));
            Assert.Equal(0, Take(_receiver.Orders).ReturnCode);
            _client.Ui(() => CoreComm.Instance().ReqSpQueryAsset(_receiver.Id));
            // Ten shares at 100 cost 1000, so currentbalance must be the earlier balance minus
            // 1000, formatted as TradeState.Money formats amounts.
            Assert.Equal(TradeState.Money(before - 1000m), Take(_receiver.Assets).Value[0]["currentbalance"]);
        }
    }
}
