/*
 * These tests check how CoreComm hands replies on to receivers. Messages are fed in through an
 * ISession implementation whose Receive raises MessageReceived synchronously, so the assertions
 * right after Receive already see what the handler did. InitTrade or InitCommon attaches CoreComm
 * to that session. View models created afterwards get replies without being registered explicitly,
 * and stop getting them once disposed. Replies are dropped when the token names another account or
 * when the message ErrorNo is nonzero.
 */
using System;
using System.Collections.Generic;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Comm;
using Ralrorio.Comm.Protocol.Wfatc;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// CoreComm 把会话收到的应答交给登记的接收方：交易应答按功能号到同名 Res* 处理，公共应答到 ResLoad 等。
    /// 会话由测试交给 InitTrade/InitCommon，测试像通讯层那样触发它的 MessageReceived。
    /// </summary>
    [Collection("ConnectionManager")]
    public class CoreCommTests
    {
        /// <summary>
        /// Only the attribute store and Receive do anything here. Connect, Close and Write are
        /// empty, and IsConnected is always true.
        /// </summary>
        private class TestSession : ISession
        {
            private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();

            public event EventHandler<NetEventArgs> Created;
            public event EventHandler<NetEventArgs> Opened;
            public event EventHandler<NetEventArgs> Closed;
            public event EventHandler<NetEventArgs> ConnectTimeout;
            public event EventHandler<NetEventArgs> MessageReceived;
            public event EventHandler<NetEventArgs> ExceptionCaught;

            public bool IsConnected => true;

            public void Connect()
            {
            }

            public void Close()
            {
            }

            public void Write(WfMessage message)
            {
            }

            public object GetAttribute(string key)
            {
                // A missing key yields null instead of throwing.
                _attributes.TryGetValue(key, out var value);
                return value;
            }

            public void SetAttribute(string key, object value)
            {
                _attributes[key] = value;
            }

            public void Receive(WfMessage message)
            {
                // The event is raised on the caller's thread before Receive returns.
                MessageReceived?.Invoke(this, new NetEventArgs { Message = message });
            }
        }

        /// <summary>
        /// Overrides ResLoad to record every dataset it is given, so a test can count and inspect
        /// them.
        /// </summary>
        private class Receiver : CommonViewModel
        {
            public readonly List<WfDataSet> Loads = new List<WfDataSet>();

            public override void ResLoad(WfDataSet dataset)
            {
                Loads.Add(dataset);
            }
        }

        /// <summary>
        /// A null token leaves SenderId null. errorNo is set on the message, not on the unit.
        /// </summary>
        private static WfMessage Reply(string funcNo, WfToken token, TradeData data, int errorNo = 0)
        {
            var unit = new WfMessageUnit { FuncNo = funcNo, SenderId = token?.ToJson(), Data = data };
            return new WfMessage { ErrorNo = errorNo, MessageUnits = { unit } };
        }

        /// <summary>
        /// Builds a one-row user-level reply with five fields. Its token has an empty CtrlToken and
        /// the given user token.
        /// </summary>
        private static WfMessage LevelReply(string userToken, int errorNo = 0)
        {
            var data = new TradeData();
            data.Table.Add(new Dictionary<string, string>
            {
                { "assetlevel", "A" }, { "monavgbizbalance", "1" }, { "allavgasset", "2" }, { "allinbalance", "3" }, { "alloutbalance", "4" }
            });
            return Reply(FuncType.FUNC_QUERY_USER_LEVEL, new WfToken { CtrlToken = "", UserToken = userToken }, data, errorNo);
        }

        [Fact]
        public void TradeReplyReachesTheResHandlerOfItsFunction()
        {
            var session = new TestSession();
            CoreComm.Instance().InitTrade(session);
            var viewModel = new QueryScoreViewModel();

            // A reply with an empty user token is accepted here, and its fields are copied into
            // the view model, for example assetlevel to AssetLevel.
            session.Receive(LevelReply(""));

            Assert.Equal("A", viewModel.AssetLevel);
            Assert.Equal("4", viewModel.AllOutBalance);
            viewModel.Dispose();
        }

        [Fact]
        public void ReplyOfAnotherAccountOrWithMessageErrorIsDropped()
        {
            var session = new TestSession();
            CoreComm.Instance().InitTrade(session);
            var viewModel = new QueryScoreViewModel();

            session.Receive(LevelReply("另一个账户"));
            // The user token is the accepted one, but the nonzero message ErrorNo alone is enough
            // to drop this reply.
            session.Receive(LevelReply("", errorNo: 1));

            Assert.Null(viewModel.AssetLevel);
            viewModel.Dispose();
        }

        [Fact]
        public void DisposedReceiverGetsNoReply()
        {
            var session = new TestSession();
            CoreComm.Instance().InitTrade(session);
            var viewModel = new QueryScoreViewModel();
            // The view model is disposed before the reply arrives, so AssetLevel must stay null.
            viewModel.Dispose();

            session.Receive(LevelReply(""));

            Assert.Null(viewModel.AssetLevel);
        }

        [Fact]
        public void CommonLoadReplyCarriesItsInfoAsData()
        {
            var session = new TestSession();
            CoreComm.Instance().InitCommon(session);
            var receiver = new Receiver();
            var data = new TradeData();
            data.OtherInfos["noticeId"] = "7";
            data.OtherInfos["notice"] = "<p>公告</p>";

            // A function 1 reply with no SenderId reaches ResLoad, carrying OtherInfos as its Data
            // dictionary.
            session.Receive(Reply("1", null, data));

            var info = (Dictionary<string, object>)Assert.Single(receiver.Loads).Data;
            // The text "7" comes out as the long 7, while the HTML text stays a string.
            Assert.Equal(7L, info["noticeId"]);
            Assert.Equal("<p>公告</p>", info["notice"]);
            receiver.Dispose();
        }
    }
}
