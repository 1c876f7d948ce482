using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Ralrorio.Comm;
using Ralrorio.Comm.Config;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Message;
using Ralrorio.Comm.Protocol.Wfatc;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 会话经 ConnectionManager 连到测试打开的 127.0.0.1 端口。各测试往站点表加自己的服务器名，
    /// 改站点表的测试都放在 "ConnectionManager" 这一组里，不并行。
    /// </summary>
    [Collection("ConnectionManager")]
    public class CommSessionTests
    {
        private static void AddServer(string serverName, params int[] ports)
        {
            var sites = string.Join(",", ports.Select((port, i) => "{\"SiteName\":\"站点" + i + "\",\"Host\":\"127.0.0.1\",\"Port\":" + port + "}"));
            var path = Path.GetTempFileName();
            File.WriteAllText(path, "{\"Servers\":[{\"ServerName\":\"" + serverName + "\",\"Sites\":[" + sites + "]}]}");
            ConnectionManager.Instance().Config.Servers.AddRange(ServerConfig.Load(path).Servers);
            File.Delete(path);
        }

        [Fact]
        public void RequestArrivesWholeAndReplyComesBackThroughMessageReceived()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            AddServer("CommTestTrade", ((IPEndPoint)listener.LocalEndpoint).Port);
            var session = ConnectionManager.Instance().GetSession("CommTestTrade", "", true);
            Assert.Same(session, ConnectionManager.Instance().GetSession("CommTestTrade", "", false));

            NetClient client = null;
            WfMessage received = null;
            var opened = new ManualResetEventSlim();
            var gotReply = new ManualResetEventSlim();
            var closed = new ManualResetEventSlim();
            var scope = new ManualResetEventSlim();
            var waitedForScope = false;
            session.Opened += (s, e) => { client = s as NetClient; opened.Set(); };
            // 如登录：第一条应答的处理者阻塞，等后一条（市场范围）应答到达
            session.MessageReceived += (s, e) =>
            {
                var message = (WfMessage)e.Message;
                if (message.MessageUnits.Single().FuncNo == "74E2")
                    scope.Set();
                else
                {
                    waitedForScope = scope.Wait(5000);
                    received = message;
                    gotReply.Set();
                }
            };
            session.Closed += (s, e) => closed.Set();
            session.Connect();

            using (var server = listener.AcceptTcpClient())
            {
                Assert.True(opened.Wait(5000));
                Assert.True(session.IsConnected);
                Assert.Equal("CommTestTrade", client.ServerName);
                Assert.True(client.SiteItem.IsConnected);

                var data = new TradeData();
                data.BuildTable(new Dictionary<string, object> { ["4404"] = "A001", ["CacheVersionNo"] = 0, ["Memo"] = null });
                data.OtherInfos["Level"] = "3";
                var request = new WfMessage { SystemNo = 100 };
                request.MessageUnits.Add(new WfMessageUnit { FuncNo = "5A5A", SenderId = new WfToken { CtrlToken = "view1", UserToken = "A001" }.ToJson(), Data = data });
                session.Write(request);
                var common = new WfMessage { SystemNo = 101 };
                common.MessageUnits.Add(new WfMessageUnit { FuncNo = "1", Data = new Dictionary<string, object> { ["ClientNo"] = "MonitorInvest" } });
                session.Write(common);

                var stream = server.GetStream();
                var reader = new StreamReader(stream, new UTF8Encoding(false));
                var arrived = WfMessageCodec.Read(reader.ReadLine());
                var unit = arrived.MessageUnits.Single();
                Assert.Equal(100, arrived.SystemNo);
                Assert.Equal("5A5A", unit.FuncNo);
                Assert.Equal("A001", WfToken.FromJson(unit.SenderId).UserToken);
                var row = ((TradeData)unit.Data).Table.Single();
                Assert.Equal(new[] { "A001", "0", "" }, new[] { row["4404"], row["CacheVersionNo"], row["Memo"] });
                Assert.Equal("3", ((TradeData)unit.Data).OtherInfos["Level"]);
                var arrivedCommon = WfMessageCodec.Read(reader.ReadLine());
                Assert.Equal("MonitorInvest", ((TradeData)arrivedCommon.MessageUnits.Single().Data).Table.Single()["ClientNo"]);

                // 应答按线路格式直接写成一行文本，带回请求的 SenderId
                var reply = "{\"SystemNo\":100,\"ErrorNo\":0,\"MessageUnits\":[{\"FuncNo\":\"5A5A\",\"SenderId\":" + JsonConvert.ToString(unit.SenderId)
                    + ",\"ReturnCode\":-1,\"ErrorInfo\":\"密码错误\",\"Data\":{\"Table\":[{\"UserID\":\"A001\",\"Time\":\"2024-01-02T03:04:05\"}],\"OtherInfos\":{}}}]}\n"
                    + "{\"SystemNo\":100,\"ErrorNo\":0,\"MessageUnits\":[{\"FuncNo\":\"74E2\"}]}\n";
                var bytes = Encoding.UTF8.GetBytes(reply);
                stream.Write(bytes, 0, bytes.Length);

                Assert.True(gotReply.Wait(10000));
                Assert.True(waitedForScope);
                var replyUnit = received.MessageUnits.Single();
                Assert.Equal(-1, replyUnit.ReturnCode);
                Assert.Equal("密码错误", replyUnit.ErrorInfo);
                Assert.Equal("view1", WfToken.FromJson(replyUnit.SenderId).CtrlToken);
                var replyRow = ((TradeData)replyUnit.Data).Table.Single();
                Assert.Equal("A001", replyRow["UserID"]);
                Assert.Equal("2024-01-02T03:04:05", replyRow["Time"]);
            }

            Assert.True(closed.Wait(5000));
            Assert.False(session.IsConnected);
            Assert.False(client.SiteItem.IsConnected);
            listener.Stop();
        }

        [Fact]
        public void RefusedConnectionRaisesExceptionCaught()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            AddServer("CommTestRefused", port);
            var session = ConnectionManager.Instance().GetSession("CommTestRefused", "", true);

            Exception caught = null;
            var failed = new ManualResetEventSlim();
            session.ExceptionCaught += (s, e) => { caught = e.Exception; failed.Set(); };
            session.Connect();

            Assert.True(failed.Wait(5000));
            Assert.IsType<SocketException>(caught);
            Assert.False(session.IsConnected);
        }

        [Fact]
        public void QuoteSessionHandlesPushesInTheOrderRead()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            AddServer("CommTestQuote", ((IPEndPoint)listener.LocalEndpoint).Port);
            var session = ConnectionManager.Instance().GetSession("CommTestQuote", "", true);
            var handled = new List<string>();
            var done = new CountdownEvent(2);
            // 第一条推送的处理者慢，第二条仍须在它之后处理
            session.MessageReceived += (s, e) =>
            {
                var funcNo = ((WfMessage)e.Message).MessageUnits.Single().FuncNo;
                if (funcNo == "1")
                    Thread.Sleep(300);
                lock (handled) handled.Add(funcNo);
                done.Signal();
            };
            Ralrorio.Quote.Core.QuoteComm.Instance().InitQuote(session);

            using (var server = listener.AcceptTcpClient())
            {
                var bytes = Encoding.UTF8.GetBytes("{\"MessageUnits\":[{\"FuncNo\":\"1\"}]}\n{\"MessageUnits\":[{\"FuncNo\":\"2\"}]}\n");
                server.GetStream().Write(bytes, 0, bytes.Length);
                Assert.True(done.Wait(5000));
            }
            Assert.Equal(new[] { "1", "2" }, handled);
            listener.Stop();
        }

        [Fact]
        public void GetSessionKeepsOneSessionPerServerAndMovesItToTheChosenSite()
        {
            AddServer("CommTestSites", 1, 2);
            var manager = ConnectionManager.Instance();

            var session = (Session)manager.GetSession("CommTestSites", "未知站点", true);
            Assert.Equal("站点0", session.Client.SiteItem.SiteName);
            Assert.Same(session, manager.GetSession("CommTestSites", "", false));
            Assert.Null(manager.GetSession("CommTestSites", "站点1", false));
            Assert.Same(session, manager.GetSession("CommTestSites", "站点1", true));
            Assert.Equal("站点1", session.Client.SiteItem.SiteName);
            Assert.Null(manager.GetSession("CommTestNoServer", "", true));
        }

        [Fact]
        public void ShippedSiteListHasTheTradeCommonAndQuoteSessionsOnThisMachine()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../Ralrorio.Client", ConnectionManager.ConfigFileName);
            var servers = ServerConfig.Load(path).Servers;

            Assert.Equal(new[] { NetType.Trade, NetType.Common, Constant.ServerType.QUOTE, Constant.ServerType.QUOTE_SP }, servers.Select(server => server.ServerName));
            Assert.All(servers, server => Assert.Equal("127.0.0.1", server.Sites.Single().Host));
        }
    }
}
