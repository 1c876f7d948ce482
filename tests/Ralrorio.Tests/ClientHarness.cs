using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Comm;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Protocol.Wfatc;
using Ralrorio.Quote.Core;
using Ralrorio.TradeServer;
using Xunit;

namespace Ralrorio.Tests
{
    /// <summary>
    /// 测试用的 Messenger：MvvmLight 的 Messenger 经 Dispatcher.BeginInvoke 清理登记，Mono 没有这个方法
    /// </summary>
    internal sealed class TestMessenger : IMessenger
    {
        private class Entry
        {
            public object Recipient;
            public Type MessageType;
            public object Token;
            public bool Derived;
            public Delegate Action;
        }

        private readonly List<Entry> _entries = new List<Entry>();

        public void Register<TMessage>(object recipient, Action<TMessage> action, bool keepTargetAlive = false) => Register(recipient, null, false, action, keepTargetAlive);

        public void Register<TMessage>(object recipient, object token, Action<TMessage> action, bool keepTargetAlive = false) => Register(recipient, token, false, action, keepTargetAlive);

        public void Register<TMessage>(object recipient, bool receiveDerivedMessagesToo, Action<TMessage> action, bool keepTargetAlive = false) => Register(recipient, null, receiveDerivedMessagesToo, action, keepTargetAlive);

        public void Register<TMessage>(object recipient, object token, bool receiveDerivedMessagesToo, Action<TMessage> action, bool keepTargetAlive = false)
        {
            lock (_entries)
                _entries.Add(new Entry { Recipient = recipient, MessageType = typeof(TMessage), Token = token, Derived = receiveDerivedMessagesToo, Action = action });
        }

        public void Send<TMessage>(TMessage message) => Deliver(message, null, null);

        public void Send<TMessage, TTarget>(TMessage message) => Deliver(message, null, typeof(TTarget));

        public void Send<TMessage>(TMessage message, object token) => Deliver(message, token, null);

        private void Deliver<TMessage>(TMessage message, object token, Type target)
        {
            List<Entry> entries;
            lock (_entries)
                entries = _entries.Where(e => Equals(e.Token, token)
                    && (e.MessageType == typeof(TMessage) || e.Derived && e.MessageType.IsAssignableFrom(typeof(TMessage)))
                    && (target == null || target.IsInstanceOfType(e.Recipient))).ToList();
            foreach (var entry in entries)
                entry.Action.DynamicInvoke(message);
        }

        public void Unregister(object recipient) => Remove(e => e.Recipient == recipient);

        public void Unregister<TMessage>(object recipient) => Remove(e => e.Recipient == recipient && e.MessageType == typeof(TMessage));

        public void Unregister<TMessage>(object recipient, object token) => Remove(e => e.Recipient == recipient && e.MessageType == typeof(TMessage) && Equals(e.Token, token));

        public void Unregister<TMessage>(object recipient, Action<TMessage> action) => Remove(e => e.Recipient == recipient && Equals(e.Action, action));

        public void Unregister<TMessage>(object recipient, object token, Action<TMessage> action) => Remove(e => e.Recipient == recipient && Equals(e.Token, token) && Equals(e.Action, action));

        private void Remove(Predicate<Entry> match)
        {
            lock (_entries)
                _entries.RemoveAll(match);
        }
    }

    /// <summary>
    /// 客户端连到进程内的替身服务器（127.0.0.1 的空闲端口），经站点表的 TradeSession、CommonSession 与两个行情会话
    /// （连上后行情缓存已填好）。
    /// 应答在一条测试的“界面线程”上交给 CoreComm（DispatcherHelper 在这条线程上初始化；Mono 的 Dispatcher
    /// 不能从别的线程投递），测试也在这条线程上调用视图模型。整个测试运行共用一个实例，
    /// 用它的测试同在 "ConnectionManager" 组里，依次运行。
    /// </summary>
    public sealed class ClientHarness
    {
        private static readonly Lazy<ClientHarness> _instance = new Lazy<ClientHarness>(() => new ClientHarness());

        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _uiThread;

        public static ClientHarness Instance => _instance.Value;

        public TradeState State { get; }

        public StubServer Server { get; }

        /// <summary>
        /// 把站点表会话的连接与收到的消息转到界面线程上；断开不转
        /// </summary>
        private class UiSession : ISession
        {
            private readonly ISession _session;
            private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();

            public UiSession(ISession session, ClientHarness harness)
            {
                _session = session;
                _session.Created += (s, e) => harness._queue.Add(() => Created?.Invoke(s, e));
                _session.Opened += (s, e) => harness._queue.Add(() => Opened?.Invoke(s, e));
                _session.MessageReceived += (s, e) => harness._queue.Add(() => MessageReceived?.Invoke(s, e));
            }

            public event EventHandler<NetEventArgs> Created;
            public event EventHandler<NetEventArgs> Opened;
            public event EventHandler<NetEventArgs> Closed;
            public event EventHandler<NetEventArgs> ConnectTimeout;
            public event EventHandler<NetEventArgs> MessageReceived;
            public event EventHandler<NetEventArgs> ExceptionCaught;

            public bool IsConnected => _session.IsConnected;

            public void Connect() => _session.Connect();

            public void Close() => _session.Close();

            public void Write(WfMessage message) => _session.Write(message);

            public object GetAttribute(string key) => _attributes.TryGetValue(key, out var value) ? value : null;

            public void SetAttribute(string key, object value) => _attributes[key] = value;
        }

        private ClientHarness()
        {
            State = TradeState.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TradeState.DataFileName));
            Server = new StubServer(State);
            Server.Start(0, 0);
            Messenger.OverrideDefault(new TestMessenger());
            _uiThread = new Thread(() =>
            {
                DispatcherHelper.Initialize();
                foreach (var action in _queue.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true, Name = "Client" };
            _uiThread.Start();

            var servers = ConnectionManager.Instance().Config.Servers;
            servers.Single(server => server.ServerName == Constant.AppName).Sites[0].Port = Server.TradePort;
            servers.Single(server => server.ServerName == Constant.AppCommonName).Sites[0].Port = Server.CommonPort;
            servers.Single(server => server.ServerName == Constant.ServerType.QUOTE).Sites[0].Port = Server.QuotePort;
            servers.Single(server => server.ServerName == Constant.ServerType.QUOTE_SP).Sites[0].Port = Server.QuotePort;
            var trade = new UiSession(ConnectionManager.Instance().GetSession(Constant.AppName, "", true), this);
            var common = new UiSession(ConnectionManager.Instance().GetSession(Constant.AppCommonName, "", true), this);
            var quote = new UiSession(ConnectionManager.Instance().GetSession(Constant.ServerType.QUOTE, "", true), this);
            var quoteSp = new UiSession(ConnectionManager.Instance().GetSession(Constant.ServerType.QUOTE_SP, "", true), this);
            Ui(() =>
            {
                CoreComm.Instance().InitTrade(trade);
                CoreComm.Instance().InitCommon(common);
                CoreComm.Instance().InitQuote(quote);
                CoreComm.Instance().InitQuoteSp(quoteSp);
            });
            Assert.True(WaitFor(() => trade.IsConnected && common.IsConnected && quote.IsConnected && quoteSp.IsConnected && QuoteCacheInstance.Instance().AllSecurities.Count > 0));
        }

        /// <summary>
        /// 在界面线程上运行，等它完成
        /// </summary>
        public T Ui<T>(Func<T> func)
        {
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _queue.Add(() =>
                {
                    try { result = func(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                Assert.True(done.Wait(10000), "界面线程没有在 10 秒内完成");
            }
            if (error != null)
                throw new InvalidOperationException("界面线程上出错", error);
            return result;
        }

        public void Ui(Action action) => Ui(() => { action(); return 0; });

        /// <summary>
        /// 在界面线程上反复检查条件，直到成立或超时（此间到达的应答照常处理）
        /// </summary>
        public bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                if (Ui(condition))
                    return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>
        /// 执行命令属性所包的方法体（RelayCommand 需要 PresentationCore，Mono 没有；方法体是编译器为其 lambda 生成的方法，
        /// 不用 this 的 lambda 在嵌套类 &lt;&gt;c 中，取其单例）。在界面线程上调用
        /// </summary>
        public static void Command(object viewModel, string property, params object[] args) => InvokeCommand(viewModel.GetType(), viewModel, property, args);

        /// <summary>
        /// 执行 T 的不用 this 的命令体，不建视图模型（其字段的类型 Mono 下没有时）。在界面线程上调用
        /// </summary>
        public static void Command<T>(string property) => InvokeCommand(typeof(T), null, property, new object[0]);

        private static void InvokeCommand(Type type, object viewModel, string property, object[] args)
        {
            var lambdas = type.GetNestedType("<>c", BindingFlags.NonPublic);
            var method = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Concat(lambdas == null ? new MethodInfo[0] : lambdas.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
                .Single(m => m.Name.StartsWith("<get_" + property + ">", StringComparison.Ordinal));
            var target = method.DeclaringType == type ? viewModel : lambdas.GetField("<>9").GetValue(null);
            method.Invoke(target, args.Length == 0 ? null : args);
        }

        /// <summary>
        /// 执行命令体直到它执行内层命令（如 ReqQueryAsset.Execute）：内层的 RelayCommand 在 Mono 下建不出，方法体在那里停下
        /// （没有走到那里即为错）；再依次执行 then 中的命令体（属性名与参数），如方法体接着所做。在界面线程上调用
        /// </summary>
        public static void CommandThen(object viewModel, string property, params (string Property, object Argument)[] then)
        {
            var error = Record.Exception(() => Command(viewModel, property));
            Assert.True(error is TargetInvocationException && (error.InnerException is FileNotFoundException || error.InnerException is TypeLoadException),
                property + " 没有走到内层命令：" + error);
            foreach (var command in then)
                Command(viewModel, command.Property, command.Argument == null ? new object[0] : new[] { command.Argument });
        }

        /// <summary>
        /// 以该账户登录（之前登录的用户先退出），等登录完成（用户已缓存、价格单位已到）
        /// </summary>
        public void Login(string account, string password)
        {
            Logout();
            Ui(() => CoreComm.Instance().ReqClientLogin(account, password, ""));
            Assert.True(WaitFor(() => CoreCache.Instance().CurrentUserInfo.TryGetValue("MONEY_ACCOUNT", out var current) && current == account
                && CoreCache.Instance().PriceUnitList.Count > 0), "登录没有完成");
        }

        /// <summary>
        /// 退出当前用户
        /// </summary>
        public void Logout()
        {
            Ui(() =>
            {
                if (CoreCache.Instance().CurrentUserInfo.TryGetValue("MONEY_ACCOUNT", out var current))
                    CoreCache.Instance().ClearUserInfo(current);
                CoreCache.Instance().PriceUnitList.Clear();
            });
        }
    }
}
