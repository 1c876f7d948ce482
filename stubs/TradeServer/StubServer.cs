// 替身服务器（stubs/TradeServer）的一部分：代替交易、公共与行情服务器的网络端，在 127.0.0.1 上收发客户端的消息（见 Program.cs）。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Ralrorio.Comm.Message;
using Ralrorio.Comm.Protocol.Wfatc;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 三个 127.0.0.1 上的监听：交易（SystemNo 100）、公共（SystemNo 101）与行情（SystemNo 102，见 QuoteFunctions）。
    /// 每个连接一个线程，每收到一行消息即逐个单元应答，整条应答写成一行；各单元在状态锁内处理。
    /// </summary>
    public class StubServer
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        private readonly TradeState _state;
        private readonly Dictionary<string, Action<Call>> _trade;
        private readonly Dictionary<string, Action<Call>> _common;
        private readonly List<TcpListener> _listeners = new List<TcpListener>();
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        public StubServer(TradeState state)
        {
            _state = state;
            _trade = TradeFunctions.Create();
            _common = CommonFunctions.Create();
        }

        public int TradePort { get; private set; }

        public int CommonPort { get; private set; }

        public int QuotePort { get; private set; }

        /// <summary>
        /// 开始监听；端口为 0 时由系统选一个空闲端口（见 TradePort、CommonPort、QuotePort）
        /// </summary>
        public void Start(int tradePort, int commonPort, int quotePort = 0)
        {
            TradePort = Listen(tradePort, _trade, 100);
            CommonPort = Listen(commonPort, _common, 101);
            QuotePort = Listen(quotePort, QuoteFunctions.Create(), QuoteFunctions.SystemNo);
        }

        public void Stop()
        {
            lock (_listeners)
            {
                _listeners.ForEach(listener => listener.Stop());
                _clients.ForEach(client => client.Close());
            }
        }

        private int Listen(int port, Dictionary<string, Action<Call>> functions, int systemNo)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            lock (_listeners) _listeners.Add(listener);
            new Thread(() => Accept(listener, functions, systemNo)) { IsBackground = true }.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        private void Accept(TcpListener listener, Dictionary<string, Action<Call>> functions, int systemNo)
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (_listeners) _clients.Add(client);
                    new Thread(() => Serve(client, functions, systemNo)) { IsBackground = true }.Start();
                }
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
            {
                // 监听已停止
            }
        }

        private void Serve(TcpClient client, Dictionary<string, Action<Call>> functions, int systemNo)
        {
            var connection = new Connection();
            try
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream, Utf8);
                    connection.Writer = new StreamWriter(stream, Utf8) { NewLine = "\n", AutoFlush = true };
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        WfMessage request;
                        try
                        {
                            request = WfMessageCodec.Read(line);
                        }
                        catch (JsonException ex)
                        {
                            Console.WriteLine("无法解析的消息：" + ex.Message);
                            continue;
                        }
                        var reply = new WfMessage { SystemNo = systemNo };
                        foreach (var unit in request.MessageUnits)
                            reply.MessageUnits.Add(Handle(functions, connection, unit));
                        connection.Write(reply);
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // 连接断开
            }
            lock (_listeners) _clients.Remove(client);
        }

        private WfMessageUnit Handle(Dictionary<string, Action<Call>> functions, Connection connection, WfMessageUnit unit)
        {
            var data = (TradeData)unit.Data;
            var call = new Call(_state, connection, unit.FuncNo, data.Table.FirstOrDefault() ?? new Dictionary<string, string>());
            var reply = new WfMessageUnit { FuncNo = unit.FuncNo, SenderId = unit.SenderId, Data = call.Reply };
            try
            {
                var token = string.IsNullOrEmpty(unit.SenderId) ? null : WfToken.FromJson(unit.SenderId);
                lock (_state)
                {
                    call.Account = _state.FindAccount(token?.UserToken) ?? _state.FindAccount(call["AccountCode"]) ?? connection.Account;
                    if (!functions.TryGetValue(unit.FuncNo ?? "", out var function))
                        throw new TradeException("不支持的功能号：" + unit.FuncNo);
                    function(call);
                }
            }
            catch (Exception ex)
            {
                // 业务拒绝（TradeException）与请求缺字段等错误都应答给请求方，连接照常
                if (!(ex is TradeException))
                    Console.WriteLine(unit.FuncNo + " 处理出错：" + ex);
                call.Reply.Table.Clear();
                reply.ReturnCode = reply.ErrorNo = -1;
                reply.ErrorInfo = ex.Message;
            }
            return reply;
        }
    }

    /// <summary>
    /// 一个连接：登录成功后记住其账户，请求令牌里没有账户时用它
    /// </summary>
    public class Connection
    {
        public Account Account { get; set; }

        /// <summary>
        /// 写往客户端（应答与行情推送共用，经 Write 写）
        /// </summary>
        public TextWriter Writer { get; set; }

        /// <summary>
        /// 把一条消息写成一行发给客户端；应答与推送可能来自不同线程，写时锁住 Writer
        /// </summary>
        public void Write(WfMessage message)
        {
            lock (Writer) Writer.WriteLine(WfMessageCodec.Write(message));
        }
    }

    /// <summary>
    /// 一个请求单元的处理上下文：请求字段、账户与应答表
    /// </summary>
    public class Call
    {
        public Call(TradeState state, Connection connection, string funcNo, Dictionary<string, string> request)
        {
            State = state;
            Connection = connection;
            FuncNo = funcNo;
            Request = request;
        }

        public TradeState State { get; }

        public Connection Connection { get; }

        public string FuncNo { get; }

        public Dictionary<string, string> Request { get; }

        /// <summary>
        /// 请求所属的账户：令牌的 UserToken、请求的 AccountCode 或连接登录的账户；都没有时为 null
        /// </summary>
        public Account Account { get; set; }

        public TradeData Reply { get; } = new TradeData();

        /// <summary>
        /// 请求字段，没有时为 null
        /// </summary>
        public string this[string key] => Request.TryGetValue(key, out var value) ? value : null;

        /// <summary>
        /// 须已登录的请求所用的账户
        /// </summary>
        public Account Login => Account ?? throw new TradeException("请先登录");

        public decimal Decimal(string key)
        {
            if (!decimal.TryParse(this[key], NumberStyles.Number, CultureInfo.InvariantCulture, out var value))
                throw new TradeException("参数错误：" + key);
            return value;
        }

        public long Long(string key)
        {
            if (!long.TryParse(this[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
                throw new TradeException("参数错误：" + key);
            return value;
        }

        /// <summary>
        /// 加一行应答
        /// </summary>
        public Dictionary<string, string> Row()
        {
            var row = new Dictionary<string, string>();
            Reply.Table.Add(row);
            return row;
        }

        /// <summary>
        /// 请求带了某个筛选字段（非空）时，value 须与之相等
        /// </summary>
        public bool Matches(string key, string value)
        {
            return string.IsNullOrEmpty(this[key]) || this[key] == value;
        }
    }
}
