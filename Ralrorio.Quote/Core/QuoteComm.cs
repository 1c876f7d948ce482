/*
 * Turns quote-session traffic into cached products and tick events. Init wires each session once.
 * Created reports Connected through MessageCenter and requests the product list, Closed reports
 * DisConnected, and every received message goes to Received. A list reply builds fresh
 * dictionaries, swaps them into QuoteCacheInstance, announces the market names and publishes every
 * tick as not pushed. A push replaces CurrentTick only on products already cached. Publish feeds
 * both GotTick and the MvvmLight Messenger, so listeners of either see the same ticks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Comm;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Protocol.Wfatc;

namespace Ralrorio.Quote.Core
{
    /// <summary>
    /// 行情通讯：连接建立后请求商品列表，填入 QuoteCacheInstance；此后服务器推送变化商品的行情，
    /// 更新商品的 CurrentTick，发出 GotTick 并以 Messenger 发送 Tick。
    /// 两种行情会话（QuoteSession、QuoteSpSession）用同一协议，见 README 的线路格式。
    /// </summary>
    public class QuoteComm
    {
        /// <summary>商品列表：每个商品一行，商品字段与其当前行情（Tick 的各字段）</summary>
        public const string F_QUOTE_SECURITY_LIST = "8001";

        /// <summary>行情推送：变化的商品各一行，字段同商品列表</summary>
        public const string F_QUOTE_TICK_PUSH = "8002";

        /// <summary>行情消息的系统号</summary>
        public const int SystemNo = 102;

        private static readonly QuoteComm instance = new QuoteComm();

        /// <summary>
        /// 获取唯一实例。
        /// </summary>
        public static QuoteComm Instance()
        {
            return instance;
        }

        /// <summary>
        /// 收到一笔行情时发出；第二个参数表示是否为服务器主动推送。
        /// </summary>
        public event Action<Tick, bool> GotTick;

        /// <summary>
        /// 在行情站点的会话上接收行情（连接未建立时开始连接）。
        /// </summary>
        /// <param name="session">行情站点的会话</param>
        public void InitQuote(ISession session)
        {
            Init(session, ConnType.ConnQuote);
        }

        /// <summary>
        /// 在现货行情站点的会话上接收行情（连接未建立时开始连接）。
        /// </summary>
        /// <param name="session">现货行情站点的会话</param>
        public void InitQuoteSp(ISession session)
        {
            Init(session, ConnType.ConnQuoteSp);
        }

        /// <summary>
        /// The two public entry points differ only in the ConnType that SetConnStatus reports.
        /// </summary>
        private void Init(ISession session, ConnType connType)
        {
            // A null session is ignored, so nothing connects and no status is reported.
            if (session == null)
                return;
            // Handlers are attached once per session, as CoreComm does for the trade session.
            if (session.GetAttribute("SessionStatus") == null)
            {
                // The list is requested each time Created is raised, and each reply replaces the
                // whole cache.
                session.Created += (sender, e) =>
                {
                    SetConnStatus(connType, ConnStatus.Connected);
                    var unit = new WfMessageUnit { FuncNo = F_QUOTE_SECURITY_LIST, Data = new TradeData() };
                    session.Write(new WfMessage { SystemNo = SystemNo, MessageUnits = { unit } });
                };
                session.Closed += (sender, e) => SetConnStatus(connType, ConnStatus.DisConnected);
                session.MessageReceived += (sender, e) => Received(e.Message as WfMessage);
                // This attribute marks the session as wired. Without it, a second Init on the same
                // session would attach the handlers again and every message would be handled
                // twice.
                session.SetAttribute("SessionStatus", true);
                // Pushes are applied in the order read, so the cache ends on the server's last tick.
                session.SetAttribute(Session.InOrder, true);
            }
            // Connect is called only when not connected, so repeating Init on a live session does
            // nothing more.
            if (!session.IsConnected)
                session.Connect();
        }

        /// <summary>
        /// Status changes go out as a ConnStatusChange message carrying the connection type and the
        /// new status, not through GotTick.
        /// </summary>
        private static void SetConnStatus(ConnType connType, ConnStatus connStatus)
        {
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ConnStatusChange,
                new ConnStatusField { ConnTypeValue = connType, ConnStatusValue = connStatus }));
        }

        private void Received(WfMessage message)
        {
            // A message that is not a WfMessage becomes null through the as cast in the handler
            // and is dropped.
            if (message == null)
                return;
            // Units with a nonzero ReturnCode are skipped without a report, so a failed list
            // request leaves the old cache in place.
            foreach (var unit in message.MessageUnits.Where(unit => unit.ReturnCode == 0))
            {
                // Each successful unit's Data is cast to TradeData, whose Table holds one string
                // dictionary per row.
                var rows = ((TradeData)unit.Data).Table;
                if (unit.FuncNo == F_QUOTE_SECURITY_LIST)
                {
                    // Fresh dictionaries are filled here and swapped in only after every row is
                    // read.
                    var securities = new Dictionary<string, Security>();
                    var markets = new Dictionary<ushort, string>();
                    foreach (var row in rows)
                    {
                        // A missing field throws KeyNotFoundException and a malformed number
                        // throws FormatException. Either one leaves Received before Update, so the
                        // old cache stays.
                        var security = new Security
                        {
                            Code = row["Code"],
                            StockName = row["StockName"],
                            Decimals = int.Parse(row["Decimals"], CultureInfo.InvariantCulture),
                            PrevClose = Number(row["PrevClose"]),
                            UpPrice = Number(row["UpPrice"]),
                            DownPrice = Number(row["DownPrice"]),
                            CurrentTick = ReadTick(row)
                        };
                        // A duplicated code keeps the last row's product.
                        securities[security.Code] = security;
                        // Markets come only from product rows, so a market with no product never
                        // appears. For a repeated type, the last row's name wins.
                        markets[ushort.Parse(row["MarketType"], CultureInfo.InvariantCulture)] = row["MarketName"];
                    }
                    // The cache is swapped before any tick is published, so GotTick handlers such
                    // as MainQuote.Refresh already find the new dictionary.
                    QuoteCacheInstance.Instance().Update(securities, markets);
                    // The market list message carries only the names, not the market type numbers.
                    MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.SendQuoteMarketList, markets.Values.ToList()));
                    // Each product's tick from the list is published once with isAutoPush false,
                    // telling listeners it came from the list and not from a push.
                    foreach (var security in securities.Values)
                        Publish(security.CurrentTick, false);
                }
                else if (unit.FuncNo == F_QUOTE_TICK_PUSH)
                {
                    foreach (var row in rows)
                    {
                        // Pushes for codes absent from the current cache are dropped, including
                        // any that arrive before the list reply.
                        var security = QuoteCacheInstance.Instance().GetSecurity(row["Code"]);
                        if (security == null)
                            continue;
                        // The whole Tick is replaced rather than edited, so anyone holding the old
                        // Tick keeps a consistent snapshot.
                        security.CurrentTick = ReadTick(row);
                        Publish(security.CurrentTick, true);
                    }
                }
            }
        }

        private void Publish(Tick tick, bool isAutoPush)
        {
            // Handlers run on the thread that received the message. The views marshal to their own
            // dispatcher.
            GotTick?.Invoke(tick, isAutoPush);
            Messenger.Default.Send(tick);
        }

        /// <summary>
        /// 按字段名读出行中的当前行情。
        /// </summary>
        private static Tick ReadTick(Dictionary<string, string> row)
        {
            // Reads 25 numeric fields plus Code by name. The row must hold every one of them, or
            // the indexer throws KeyNotFoundException.
            return new Tick
            {
                Code = row["Code"],
                NewPrice = Number(row["NewPrice"]),
                Open = Number(row["Open"]),
                MaxPrice = Number(row["MaxPrice"]),
                MinPrice = Number(row["MinPrice"]),
                TotalAmount = Number(row["TotalAmount"]),
                BuyPrice1 = Number(row["BuyPrice1"]),
                BuyPrice2 = Number(row["BuyPrice2"]),
                BuyPrice3 = Number(row["BuyPrice3"]),
                BuyPrice4 = Number(row["BuyPrice4"]),
                BuyPrice5 = Number(row["BuyPrice5"]),
                BuyVolume1 = Number(row["BuyVolume1"]),
                BuyVolume2 = Number(row["BuyVolume2"]),
                BuyVolume3 = Number(row["BuyVolume3"]),
                BuyVolume4 = Number(row["BuyVolume4"]),
                BuyVolume5 = Number(row["BuyVolume5"]),
                SellPrice1 = Number(row["SellPrice1"]),
                SellPrice2 = Number(row["SellPrice2"]),
                SellPrice3 = Number(row["SellPrice3"]),
                SellPrice4 = Number(row["SellPrice4"]),
                SellPrice5 = Number(row["SellPrice5"]),
                SellVolume1 = Number(row["SellVolume1"]),
                SellVolume2 = Number(row["SellVolume2"]),
                SellVolume3 = Number(row["SellVolume3"]),
                SellVolume4 = Number(row["SellVolume4"]),
                SellVolume5 = Number(row["SellVolume5"])
            };
        }

        private static double Number(string text)
        {
            // Invariant culture: "12.5" parses as 12.5 whatever the machine's locale, and an empty
            // field throws FormatException.
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
