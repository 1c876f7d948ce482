/*
 * Turns one line-based TCP connection to a site into events. Connect starts a background thread
 * that connects with a timeout, publishes the socket and writer under _lock, and raises Created
 * and Opened. That thread then reads newline-separated messages until the stream ends or fails.
 * Write encodes a message and sends it through the shared writer. An I/O failure, the end of the
 * stream and Close all go through Disconnect, which acts only for the current connection, so
 * Closed is raised once per connection. Events run on whichever thread triggers them.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Ralrorio.Comm.Config;
using Ralrorio.Comm.Message;
using Ralrorio.Comm.Protocol.Wfatc;

namespace Ralrorio.Comm.Connection
{
    /// <summary>
    /// 一个 TCP 连接上的会话。连接与读取在后台线程上进行，消息格式见 WfMessageCodec。
    /// </summary>
    public class Session : ISession
    {
        /// <summary>
        /// 会话属性名：值为 true 时，收到的消息按读到的顺序逐条处理
        /// </summary>
        public const string InOrder = "InOrder";

        /// <summary>
        /// A connect attempt that takes longer than five seconds is abandoned and reported through
        /// ConnectTimeout.
        /// </summary>
        private const int ConnectTimeoutMilliseconds = 5000;
        /// <summary>
        /// No byte-order mark is written, so the first line sent on a new connection starts with
        /// the message itself.
        /// </summary>
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        /// <summary>
        /// Guards _tcp, _writer and _connecting together; no event is raised while it is held, so
        /// handlers can call back into the session.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Concurrent, so attributes such as InOrder can be set from any thread while the read loop
        /// checks them for each message.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> _attributes = new ConcurrentDictionary<string, object>();
        private TcpClient _tcp;
        private StreamWriter _writer;
        /// <summary>
        /// Stays true from Connect until Run has either published a connection or given up, so a
        /// second Connect in that time starts no second thread.
        /// </summary>
        private bool _connecting;

        public Session(string serverName, SiteItem siteItem)
        {
            Client = new NetClient(serverName, siteItem);
            SiteItem = siteItem;
        }

        public event EventHandler<NetEventArgs> Created;
        public event EventHandler<NetEventArgs> Opened;
        public event EventHandler<NetEventArgs> Closed;
        public event EventHandler<NetEventArgs> ConnectTimeout;
        public event EventHandler<NetEventArgs> MessageReceived;
        public event EventHandler<NetEventArgs> ExceptionCaught;

        /// <summary>
        /// 连接端（事件的 sender），其 SiteItem 为所连的站点
        /// </summary>
        public NetClient Client { get; private set; }

        /// <summary>
        /// 连接状态写回的站点（IsConnected）；为 null 时不写回
        /// </summary>
        public SiteItem SiteItem { get; set; }

        public bool IsConnected
        {
            // True only after Run has published the socket; it stays false while a connect is
            // still in progress.
            get { lock (_lock) return _tcp != null; }
        }

        public void Connect()
        {
            lock (_lock)
            {
                // Calling Connect while already connected or connecting does nothing.
                if (_connecting || _tcp != null)
                    return;
                _connecting = true;
            }
            // The current Client is passed as the thread state, so events from this connection
            // keep that sender even if ChangeSite later replaces Client.
            new Thread(Run) { IsBackground = true }.Start(Client);
        }

        public void Close()
        {
            TcpClient tcp;
            // Disconnect runs outside the lock because it raises Closed; before a connection is
            // published this does nothing and does not stop a connect in progress.
            lock (_lock) tcp = _tcp;
            if (tcp != null)
                Disconnect(tcp, Client);
        }

        public void Write(WfMessage message)
        {
            // The message is encoded before any lock is taken, so an encoding error does not
            // affect the connection.
            var line = WfMessageCodec.Write(message);
            TcpClient tcp;
            StreamWriter writer;
            lock (_lock)
            {
                tcp = _tcp;
                writer = _writer;
            }
            try
            {
                // Locking the writer serialises concurrent Write calls so lines from different
                // threads do not interleave; AutoFlush sends each line at once.
                lock (writer) writer.WriteLine(line);
            }
            catch (IOException ex)
            {
                Raise(ExceptionCaught, Client, new NetEventArgs { Exception = ex });
                // The tcp captured above identifies this connection, so if it has already been
                // replaced, Disconnect ignores it.
                Disconnect(tcp, Client);
            }
        }

        public object GetAttribute(string key)
        {
            return _attributes.TryGetValue(key, out var value) ? value : null;
        }

        public void SetAttribute(string key, object value)
        {
            // Overwrites any existing value; a change to InOrder applies from the next line read.
            _attributes[key] = value;
        }

        /// <summary>
        /// 换到另一个站点：断开当前连接，下次 Connect 连新站点
        /// </summary>
        internal void ChangeSite(SiteItem siteItem)
        {
            // Closed is raised with the old client as sender before Client and SiteItem switch to
            // the new site.
            Close();
            Client = new NetClient(Client.ServerName, siteItem);
            SiteItem = siteItem;
        }

        private void Run(object state)
        {
            var client = (NetClient)state;
            var tcp = new TcpClient();
            StreamReader reader;
            try
            {
                // The connect task is awaited with a timeout; a refusal or name-lookup failure
                // makes Wait throw an AggregateException, which the catch below unwraps.
                var connect = tcp.ConnectAsync(client.SiteItem.Host, client.SiteItem.Port);
                if (!connect.Wait(ConnectTimeoutMilliseconds))
                {
                    // Closing the client abandons the pending connect; _connecting is cleared
                    // before the event is raised, so a ConnectTimeout handler can call Connect
                    // again.
                    tcp.Close();
                    lock (_lock) _connecting = false;
                    Raise(ConnectTimeout, client, new NetEventArgs());
                    return;
                }
                var stream = tcp.GetStream();
                reader = new StreamReader(stream, Utf8);
                lock (_lock)
                {
                    _tcp = tcp;
                    // Reader and writer wrap the same network stream, and "\n" matches the line
                    // framing. The writer is published together with _tcp, so Write never sees one
                    // without the other.
                    _writer = new StreamWriter(stream, Utf8) { NewLine = "\n", AutoFlush = true };
                    _connecting = false;
                }
            }
            catch (Exception ex)
            {
                tcp.Close();
                lock (_lock) _connecting = false;
                // Handlers get the inner socket exception rather than the AggregateException
                // wrapper from Wait.
                Raise(ExceptionCaught, client, new NetEventArgs { Exception = (ex as AggregateException)?.InnerException ?? ex });
                // A refused connect ends like a timed-out one: no connection was made
                Raise(ConnectTimeout, client, new NetEventArgs());
                return;
            }
            // The connection is already published at this point, so handlers of Created or Opened
            // can Write straight away.
            if (SiteItem != null)
                SiteItem.IsConnected = true;
            Raise(Created, client, new NetEventArgs());
            Raise(Opened, client, new NetEventArgs());
            // Keeps this thread busy reading for the life of the connection.
            Read(tcp, reader, client);
        }

        private void Read(TcpClient tcp, StreamReader reader, NetClient client)
        {
            try
            {
                string line;
                // ReadLine returns null when the peer closes the connection, which ends the loop
                // and leads to Disconnect.
                while ((line = reader.ReadLine()) != null)
                {
                    WfMessage message;
                    try
                    {
                        message = WfMessageCodec.Read(line);
                    }
                    catch (JsonException ex)
                    {
                        // A line that is not valid JSON is reported and skipped, and the
                        // connection stays open.
                        Raise(ExceptionCaught, client, new NetEventArgs { Exception = ex });
                        continue;
                    }
                    // 按序的会话（如行情推送）在读取线程上逐条处理，后读到的不会先处理
                    if (true.Equals(GetAttribute(InOrder)))
                        Dispatch(client, message);
                    else
                        // 其他消息在线程池上分发：处理者可以阻塞等待后面的消息（如登录等待市场范围应答），读取不停
                        ThreadPool.QueueUserWorkItem(_ => Dispatch(client, message));
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                // 连接被关闭或中断
            }
            // Reached after both a clean end and an I/O failure; if Close already ran, _tcp no
            // longer matches and Disconnect does nothing.
            Disconnect(tcp, client);
        }

        private void Dispatch(NetClient client, WfMessage message)
        {
            try
            {
                // An exception thrown by a MessageReceived handler becomes ExceptionCaught, so it
                // neither ends the read thread nor escapes on a pool thread.
                Raise(MessageReceived, client, new NetEventArgs { Message = message });
            }
            catch (Exception ex)
            {
                Raise(ExceptionCaught, client, new NetEventArgs { Exception = ex });
            }
        }

        private void Disconnect(TcpClient tcp, NetClient client)
        {
            lock (_lock)
            {
                // Only the current connection is torn down; a repeat call for the same tcp, or a
                // call for an older connection, returns here, which keeps Closed to once per
                // connection.
                if (_tcp != tcp)
                    return;
                _tcp = null;
                _writer = null;
            }
            // Closing the socket also makes a ReadLine blocked on the read thread fail, which ends
            // its loop.
            tcp.Close();
            if (SiteItem != null)
                SiteItem.IsConnected = false;
            Raise(Closed, client, new NetEventArgs());
        }

        private static void Raise(EventHandler<NetEventArgs> handler, NetClient client, NetEventArgs e)
        {
            // Handlers run synchronously on the calling thread; with no subscribers the event is
            // null and nothing is called.
            handler?.Invoke(client, e);
        }
    }
}
