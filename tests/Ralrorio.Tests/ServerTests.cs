/*
 * Runs a StubServer in process on a TradeState loaded from the data file beside the test assembly,
 * and talks to it over a Comm Session. Every reply unit the session receives is queued. Send
 * writes one request unit, waits up to five seconds for the next reply and checks that the reply
 * echoes the function number and the "test" control token. xUnit builds a new instance for each
 * test, so each test starts from a freshly loaded state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralrorio.Base.Common;
using Ralrorio.Comm.Config;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Protocol.Wfatc;
using Ralrorio.TradeServer;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 替身服务器的规则：在进程内启动于 127.0.0.1 的空闲端口，经 Ralrorio.Comm 的会话收发
    /// </summary>
    public class ServerTests : IDisposable
    {
        private readonly TradeState _state = TradeState.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TradeState.DataFileName));
        private readonly StubServer _server;
        private readonly Session _session;
        private readonly BlockingCollection<WfMessageUnit> _replies = new BlockingCollection<WfMessageUnit>();

        public ServerTests()
        {
            _server = new StubServer(_state);
            _server.Start(0, 0);
            _session = new Session("TradeSession", new SiteItem { SiteName = "本机", Host = "127.0.0.1", Port = _server.TradePort });
            // A message may carry several units; each is queued separately so that Send takes
            // exactly one reply.
            _session.MessageReceived += (s, e) => ((WfMessage)e.Message).MessageUnits.ForEach(_replies.Add);
            _session.Connect();
            // Connect may return before the link is up, so this polls IsConnected for up to 100 ×
            // 50 ms = 5 s.
            for (var i = 0; i < 100 && !_session.IsConnected; i++)
                System.Threading.Thread.Sleep(50);
        }

        public void Dispose()
        {
            _session.Close();
            _server.Stop();
        }

        private WfMessageUnit Send(string funcNo, string account, Dictionary<string, object> map)
        {
            var data = new TradeData();
            data.BuildTable(map);
            var message = new WfMessage { SystemNo = 100 };
            message.MessageUnits.Add(new WfMessageUnit { FuncNo = funcNo, SenderId = new WfToken { CtrlToken = "test", UserToken = account }.ToJson(), Data = data });
            _session.Write(message);
            Assert.True(_replies.TryTake(out var reply, 5000));
            Assert.Equal(funcNo, reply.FuncNo);
            Assert.Equal("test", WfToken.FromJson(reply.SenderId).CtrlToken);
            return reply;
        }

        /// <summary>
        /// Price goes as text and amount as an int; the crossing test shows "2" as the selling side
        /// and "1" as the buying side.
        /// </summary>
        private WfMessageUnit Order(string account, string code, string bs, string price, int amount)
        {
            return Send("740A", account, new Dictionary<string, object> { ["3E8"] = account, ["6F32"] = "all", ["5374"] = code, ["5F98"] = price, ["603A"] = amount, ["5FAE"] = bs, ["5F5E"] = "1" });
        }

        [Fact]
        public void LoginRefusesAWrongPasswordAndReturnsTheUserFieldsForTheRightOne()
        {
            // The token carries no account here; the account travels only in the data map.
            var refused = Send("5A5A", "", new Dictionary<string, object> { ["74EE"] = "wrong", ["4404"] = "10000001" });
            Assert.NotEqual(0, refused.ReturnCode);
            Assert.False(string.IsNullOrEmpty(refused.ErrorInfo));

            var accepted = Send("5A5A", "", new Dictionary<string, object> { ["74EE"] = "111111", ["4404"] = "10000001" });
            Assert.Equal(0, accepted.ReturnCode);
            var user = ((TradeData)accepted.Data).Table.Single();
            Assert.Equal("10000001", user["MONEY_ACCOUNT"]);
            Assert.Equal("10000001", user["3E8"]);
        }

        [Fact]
        public void OrdersBeyondFundsOrHoldingsAreRefusedAndFreezeNothing()
        {
            // 100000 at 100.00 needs 10,000,000, far over the 300000 balance this account shows in
            // the other tests.
            var buy = Order("10000002", "600001", "1", "100.00", 100000);
            var sell = Order("10000002", "600002", "2", "250.00", 1);

            Assert.NotEqual(0, buy.ReturnCode);
            Assert.NotEqual(0, sell.ReturnCode);
            // Nothing frozen and no order stored: a refused order leaves the state untouched.
            Assert.Equal(0m, _state.FindAccount("10000002").Frozen);
            Assert.Empty(_state.Orders);
        }

        [Fact]
        public void CrossingOrdersTradeAtTheRestingPriceAndCancelReleasesTheRest()
        {
            var seller = _state.FindAccount("10000001");
            var buyer = _state.FindAccount("10000002");
            // The sell of 300 at 99.00 rests first, and the buy of 500 at 101.00 then crosses it.
            Assert.Equal(0, Order("10000001", "600001", "2", "99.00", 300).ReturnCode);
            Assert.Equal(0, Order("10000002", "600001", "1", "101.00", 500).ReturnCode);

            // The fill runs at the resting 99, not at 101. 300 × 99 = 29700 is added to the
            // seller's 500000 and taken from the buyer's 300000, and holdings end at 1700 and
            // 1300.
            Assert.Equal(500000m + 99m * 300, seller.Balance);
            Assert.Equal(1700, seller.AmountOf("600001"));
            Assert.Equal(300000m - 99m * 300, buyer.Balance);
            Assert.Equal(1300, buyer.AmountOf("600001"));
            // The unfilled 200 stay open at the buyer's limit, freezing 200 × 101 = 20200.
            Assert.Equal(101m * 200, buyer.Frozen);

            var resting = _state.Orders.Single(o => o.Open);
            var withdraw = new Dictionary<string, object> { ["MONEY_ACCOUNT"] = "10000002", ["CURRENCY_TYPE"] = "RMB", ["WITHDRAW_ENTRUST_NO"] = resting.No };
            Assert.Equal(0, Send(FuncType.FUNC_SP_ORDER_WITHDRAW, "10000002", withdraw).ReturnCode);
            Assert.Equal(0m, buyer.Frozen);
            // Cancelling the same order again is refused once it is no longer open.
            Assert.NotEqual(0, Send(FuncType.FUNC_SP_ORDER_WITHDRAW, "10000002", withdraw).ReturnCode);
        }

        [Fact]
        public void CashNeedsTheFundPasswordAndEnoughFundsAndIsListed()
        {
            Dictionary<string, object> Cash(string amount, string password) => new Dictionary<string, object> { ["7580"] = "10000002", ["758C"] = amount, ["74EE"] = password, ["4454"] = "", ["4472"] = "" };

            Assert.NotEqual(0, Send("75B8", "10000002", Cash("1000", "wrong")).ReturnCode);
            // 300000.01 is one cent over the 300000 balance, so it is refused even with the
            // password that succeeds below.
            Assert.NotEqual(0, Send("75BA", "10000002", Cash("300000.01", "222222")).ReturnCode);
            Assert.Equal(0, Send("75B8", "10000002", Cash("1000", "222222")).ReturnCode);
            Assert.Equal(0, Send("75BA", "10000002", Cash("500", "222222")).ReturnCode);

            // 300000 + 1000 - 500 = 300500: "75B8" adds to the balance, "75BA" takes from it, and
            // the refused calls changed nothing.
            Assert.Equal(300500m, _state.FindAccount("10000002").Balance);
            var listed = ((TradeData)Send("75D4", "10000002", new Dictionary<string, object>()).Data).Table;
            // "75D4" lists only the two accepted amounts, in order and with two decimals.
            Assert.Equal(new[] { "1000.00", "500.00" }, listed.Select(row => row["CashAmount"]));
        }
    }
}
