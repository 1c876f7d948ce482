/*
 * A lazily created singleton that connects the trade and common server sessions to this client and
 * sends trade requests. InitTrade and InitCommon take a session from ConnectionManager when none
 * is passed, attach their event handlers once per session and connect it if needed. Each incoming
 * trade message is split into units, and each unit is turned into a WfDataSet and handed to
 * DispatchTradeResponse. Trade receivers sit in a two-level map keyed first by the current money
 * account and then by receiver id, while common receivers sit in a flat map keyed by id. The
 * request methods build a field map and pass it to SendTradeRequest with a function code and an
 * optional sender id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading;
using Ralrorio.Comm;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Protocol.Wfatc;
using Ralrorio.Base.Common;
using Ralrorio.Base.API;
using Ralrorio.Base.Core;
using Ralrorio.Base.Properties;
using Ralrorio.Base.Util;
using GalaSoft.MvvmLight.Messaging;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {
        /// <summary>
        /// Created on first call to Instance and returned by every later call.
        /// </summary>
        private static CoreComm _instance = null;
        /// <summary>
        /// Used only to guard the creation of _instance.
        /// </summary>
        private static readonly object Locked = new object();
        /// <summary>
        /// Common receivers keyed by id. Registration uses TryAdd, so a second receiver with an id
        /// already present is dropped and the first one stays.
        /// </summary>
        private readonly ConcurrentDictionary<string, ICommonAccept> _commonAcceptDictionary;
        //登录成功后的注册
        private readonly Dictionary<string, object> _userTradeAcceptDictionary;

        /// <summary>
        /// 等待市场范围应答的登录应答；应答到达后完成登录
        /// </summary>
        private WfDataSet loginDataSet;
        /// <summary>
        /// Before login there is no MONEY_ACCOUNT, so this is empty, and receivers built then are
        /// registered under the empty key.
        /// </summary>
        private string CurrentAccount => CoreCache.Instance().CurrentUserInfo.ContainsKey("MONEY_ACCOUNT")
    ? CoreCache.Instance().CurrentUserInfo["MONEY_ACCOUNT"]
    : "";
        /// <summary>
        /// A constructor with no access modifier is private, so Instance is the only way to get an
        /// object.
        /// </summary>
        CoreComm()
        {
            _commonAcceptDictionary = new ConcurrentDictionary<string, ICommonAccept>();
            _userTradeAcceptDictionary = new Dictionary<string, object>();
        }

        public static CoreComm Instance()
        {
            // The first null check skips the lock once the instance exists. The second check
            // inside the lock stops two threads that both saw null from each building an instance.
            if (_instance == null)
            {
                lock (Locked)
                {
                    if (_instance == null)
                    {
                        _instance = new CoreComm();
                    }
                }
            }
            return _instance;
        }

        #region Override

        /// <summary>
        /// The quote module owns the quote sessions; without a session it is given the default site's.
        /// </summary>
        public override void InitQuote(ISession session = null)
        {
            // With no session passed, the quote session for the site stored in
            // Settings.Default.DefaultQuoteSite is fetched and passed on.
            Ralrorio.Quote.Core.QuoteComm.Instance().InitQuote(session ?? ConnectionManager.Instance().GetSession(Constant.ServerType.QUOTE, Settings.Default.DefaultQuoteSite, true));
        }

        public override void InitQuoteSp(ISession session = null)
        {
            Ralrorio.Quote.Core.QuoteComm.Instance().InitQuoteSp(session ?? ConnectionManager.Instance().GetSession(Constant.ServerType.QUOTE_SP, Settings.Default.DefaultQuoteSpSite, true));
        }

        public override void InitTrade(ISession session = null)
        {
            // With no session passed, the session for the stored default trade site is fetched. If
            // that also gives null, nothing happens.
            if (null == session)
                session = ConnectionManager.Instance().GetSession(Constant.AppName, Settings.Default.DefaultTradeSite, true);

            if (session != null)
            {
                // The SessionStatus attribute marks a session whose handlers are already attached.
                // Calling InitTrade again on the same session therefore does not subscribe twice,
                // which would run each handler twice per event.
                if (session.GetAttribute("SessionStatus") == null)
                {
                    session.Created += TradeCreated;
                    session.Closed += TradeClosed;
                    session.ConnectTimeout += TradeConnectTimeout;
                    session.MessageReceived += TradeMessageReceived;
                    session.ExceptionCaught += TradeExceptionCaught;

                    session.SetAttribute("SessionStatus", true);
                }

                // Connecting only when not connected makes repeated InitTrade calls harmless for a
                // live session.
                if (!session.IsConnected)
                    session.Connect();
            }
        }

        public override void InitCommon(ISession session = null)
        {
            if (session == null)
                session = ConnectionManager.Instance().GetSession(Constant.AppCommonName, Settings.Default.DefaultCommonSite, true);

            if (session != null)
            {
                // The SessionStatus marker guards against double subscription here, the same way
                // as in InitTrade.
                if (session.GetAttribute("SessionStatus") == null)
                {
                    session.Created += CommonCreated;
                    session.Closed += CommonClosed;
                    session.ConnectTimeout += CommonConnectTimeout;
                    session.MessageReceived += CommonMessageReceived;
                    session.ExceptionCaught += CommonExceptionCaught;

                    session.SetAttribute("SessionStatus", true);
                }
                if (!session.IsConnected)
                    session.Connect();
            }
        }

        #endregion

        #region Trade

        /// <summary>
        /// Logs the connection, then broadcasts a Connected status for the trade link.
        /// </summary>
        private void TradeCreated(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;
            PrintConnInfo(client, "建立交易服务器连接成功。");
            MessageCenter.Instance().GotMessage(
                CtrlMessage.CreateMessage(MessageType.ConnStatusChange, new ConnStatusField { ConnTypeValue = ConnType.ConnTrade, ConnStatusValue = ConnStatus.Connected }));

            if (client != null)
            {
                // Stores the site that just connected, so a later InitTrade call without a session
                // returns to this site. This runs only when the sender is a NetClient.
                Settings.Default.DefaultTradeSite = client.SiteItem.SiteName;
            }
        }

        /// <summary>
        /// On disconnect, three messages go out in turn: close trade without a prompt, a
        /// DisConnected status change, and NeedQuitTrade over the MvvmLight messenger so that pages
        /// go back to login.
        /// </summary>
        private void TradeClosed(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;

            PrintConnInfo(client, "与交易服务器连接已断开。");
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CloseTradeNoPrompt, null));
            MessageCenter.Instance().GotMessage(
                CtrlMessage.CreateMessage(MessageType.ConnStatusChange, new ConnStatusField { ConnTypeValue = ConnType.ConnTrade, ConnStatusValue = ConnStatus.DisConnected }));

            //通知页面返回登录页面
            Messenger.Default.Send(new NotificationMessage("NeedQuitTrade"));
        }

        /// <summary>
        /// A timeout is only logged. No status message is sent and no reconnect is tried here.
        /// </summary>
        private void TradeConnectTimeout(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;
            PrintConnInfo(client, "交易服务器连接超时。");
        }

        /// <summary>
        /// The server name and site are logged only when the sender is a NetClient. The exception
        /// message and stack trace are logged in every case.
        /// </summary>
        private void TradeExceptionCaught(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;

            if (client != null)
            {
                PrintConnInfo("服务器名" + client.ServerName + "站点" + client.SiteItem + "发生未处理异常。");
            }

            PrintConnInfo(e.Exception.Message);
            PrintConnInfo(e.Exception.StackTrace);
        }

        private void TradeMessageReceived(object sender, NetEventArgs e)
        {
            // Anything that is not a WfMessage is ignored without a log entry.
            var message = e.Message as WfMessage;
            if (message == null)
                return;

            // A nonzero ErrorNo logs the error for the whole message, and none of its units are
            // dispatched.
            if (message.ErrorNo != 0)
                PrintConnInfo("交易服务器反馈信息：" + message.ErrorNo + "消息：" + message.ErrorInfo);
            else
            {
                var lst = message.MessageUnits;
                if (lst.Count > 0)
                {
                    // Units are handled one by one in the order the message holds them.
                    foreach (var msg in lst)
                    {
                        HandleTradeMessage(msg);
                    }
                }
                else
                    PrintConnInfo("交易服务器返回记录数为 0 ");
                return;
            }
        }

        /// <summary>
        /// Converts one unit to a WfDataSet and dispatches it. Dispatch runs inside try/catch, so
        /// an exception from a response handler is logged instead of escaping into the session's
        /// MessageReceived event. The return code is checked after dispatch, so an error response
        /// is still dispatched and then also logged with its function number.
        /// </summary>
        private void HandleTradeMessage(WfMessageUnit message)
        {
            var dataSet = WfDataSet.GetWfDataSet(message);

            try
            {
                DispatchTradeResponse(dataSet);
            }
            catch (Exception ex)
            {
                WfLogger.Error("服务器出错了，错误信息如下：" + WfUtil.GetExceptionMessage(ex));
            }

            if (dataSet.ReturnCode != 0)
            {
                PrintConnInfo("服务器出错了，错误代码：" + message.FuncNo + "，错误信息：" + dataSet.ErrorInfo);
            }
        }

        /// <summary>
        /// The receiver is filed under the account that is current at call time, and under the
        /// empty key before login. TryAdd keeps the first receiver for an id within one account,
        /// while the same id may exist under different accounts. If the stored account value is
        /// null, GetDictionary returns null and nothing is registered.
        /// </summary>
        public void RegisterTradeAccept(string id, ITradeAccept accept)
        {
            GetDictionary(CurrentAccount, true)?.TryAdd(id, accept);

        }

        /// <summary>
        /// Returns null for a null key, and also for an unknown key when createIfNotExist is
        /// false. Values are stored as object but are only ever added here as
        /// ConcurrentDictionary&lt;string, ITradeAccept&gt;, which the casts in this class rely on.
        /// </summary>
        private ConcurrentDictionary<string, ITradeAccept> GetDictionary(string key, bool createIfNotExist = true)
        {
            if (key == null)
                return null;
            
            // A missing account key gets a new, empty ConcurrentDictionary when createIfNotExist
            // is true.
            if (!_userTradeAcceptDictionary.ContainsKey(key))
            {
                if (createIfNotExist)
                    _userTradeAcceptDictionary.Add(key, new ConcurrentDictionary<string, ITradeAccept>());
                else
                    return null;
            }

            return (ConcurrentDictionary<string, ITradeAccept>)_userTradeAcceptDictionary[key];
        }

        /// <summary>
        /// Disposes every receiver registered under the given account, clears that account's map
        /// and removes its key. For example, calling it with "" drops all receivers registered
        /// before login.
        /// </summary>
        public void UnRegisterTradeAcceptByUser(string userToken)
        {
            if (_userTradeAcceptDictionary.ContainsKey(userToken))
            {
                var dict = (ConcurrentDictionary<string, ITradeAccept>)_userTradeAcceptDictionary[userToken];
                // The values are copied to a list first, and each receiver is disposed from that
                // copy.
                dict.Values.ToList().ForEach(x => x.Dispose());
                dict.Clear();
                _userTradeAcceptDictionary.Remove(userToken);
            }
        }
        /// <summary>
        /// Every account's handlers are searched, the empty key included, so a receiver registered
        /// while another account was current is removed too.
        /// </summary>
        public void UnRegisterTradeAccept(string id)
        {
            // TryRemove ignores accounts that do not hold the id, so calling this with an unknown
            // id does nothing.
            foreach (var l in _userTradeAcceptDictionary.Values)
            {
                ((ConcurrentDictionary<string, ITradeAccept>)l).TryRemove(id, out ITradeAccept v);
            }
        }

        /// <summary>
        /// 用户退出了，通知页面的response，返回ReturnCode时已经完成login 因此不需要作这样处理
        /// </summary>
        public void ResetTradeAccept()
        {
            // Disposes the receivers of every account, then removes every account key except the
            // current one. For example, with keys "" and "A" and current account "A", all
            // receivers are disposed, "" is removed, and "A" stays with its entries still in
            // place.
            foreach (var l in _userTradeAcceptDictionary.Values)
            {
                var dict = (ConcurrentDictionary<string, ITradeAccept>)l;
                dict.Values.ToList().ForEach(x => x.Dispose());
            }
            //剔除其他非userId的键
            foreach (var user in _userTradeAcceptDictionary.Keys.Where(x => !x.Equals(CurrentAccount)).ToList())
            {
                // The keys were copied with ToList before this loop, because removing from a
                // Dictionary while enumerating its Keys collection throws
                // InvalidOperationException.
                _userTradeAcceptDictionary.Remove(user);
            }
        }

        #endregion Trade

        #region Common

        public void RegisterCommonAccept(string id, ICommonAccept accept)
        {
            // A duplicate id is not replaced; the first registration stays.
            _commonAcceptDictionary.TryAdd(id, accept);
        }
        public void UnRegisterCommonAccept(string id)
        {
            // An id that is not registered is simply ignored.
            if (_commonAcceptDictionary.ContainsKey(id))
            {
                _commonAcceptDictionary.TryRemove(id, out ICommonAccept val);
            }
        }
        #endregion

        #region business logic

        /// <summary>
        /// 查询等级
        /// </summary>
        public void ReqQueryClientLevel(string senderId = "")
        {
            // The map is empty, so the request carries only the function code and the sender id
            // given to SendTradeRequest.
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_QUERY_USER_LEVEL, senderId);
        }

        /// <summary>
        /// 查询积分
        /// </summary>
        public void ReqQueryClientIntegral(string senderId = "")
        {
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_QUERY_USER_SCORE, senderId);
        }

        /// <summary>
        /// 查询积分解冻
        /// </summary>
        public void ReqQueryClientScoreUnfreeze(string senderId = "")
        {
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_QUERY_USER_SCORE_UNLOCK, senderId);
        }

        /// <summary>
        /// 主站查询个人信息，成功则更新本地CurrentUserInfo，为了拿到昵称
        /// </summary>
        public void ReqQueryUserInfo(string senderId = "")
        {
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_GET_USER_INFO, senderId);
        }
        /// <summary>
        /// 模拟炒股资产查询
        /// </summary>
        public void ReqSpQueryAsset(string senderId = "")
        {
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_SP_QUERY_ASSET, senderId);
        }
        /// <summary>
        /// 模拟炒股持仓查询
        /// </summary>
        public void ReqSpQueryPosition(string stockCode = "", string senderId = "")
        {
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_SP_QUERY_POSITION, senderId);
        }
        /// <summary>
        /// 模拟炒股入金
        /// </summary>
        public void ReqSpFundsIn(string money, string remark = "", string senderId = "")
        {
            // Nothing is sent when CurrentUserInfo holds no MONEY_ACCOUNT, which is the case
            // before login, and the caller gets no error either. The market code "1" and the
            // currency "RMB" are fixed, and the amount is passed on as the given string without
            // any check.
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("MONEY_ACCOUNT"))
            {
                var map = new Dictionary<string, object>
                {
                    { "MONEY_ACCOUNT", CoreCache.Instance().CurrentUserInfo["MONEY_ACCOUNT"] },
                    { "MARKET_CODE", "1" },
                    { "LEDGER_BALANCE", money },
                    { "REMARK", remark },
                    { "CURRENCY_TYPE", "RMB" }
                };
                SendTradeRequest(map, FuncType.FUNC_SP_FUNDS_TRANSFER, senderId);
            }
        }
        /// <summary>
        /// 模拟炒股出金
        /// </summary>
        public void ReqSpFundsOut(string money, string remark = "", string senderId = "")
        {
            // Built the same way as ReqSpFundsIn, with the same account check and the same fixed
            // fields. Only the function code differs.
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("MONEY_ACCOUNT"))
            {
                var map = new Dictionary<string, object>
                {
                    { "MONEY_ACCOUNT", CoreCache.Instance().CurrentUserInfo["MONEY_ACCOUNT"] },
                    { "MARKET_CODE", "1" },
                    { "LEDGER_BALANCE", money },
                    { "REMARK", remark },
                    { "CURRENCY_TYPE", "RMB" }
                };
                SendTradeRequest(map, FuncType.FUNC_SP_FUNDS_TRANSFER_OUT, senderId);
            }
        }
        /// <summary>
        /// 模拟炒股资金流水查询
        /// </summary>
        public void ReqSpQueryAssetTransfer(string senderId = "")
        {
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_SP_QUERY_ASSET_TRANSFER, senderId);
        }
        /// <summary>
        /// 出入金历史记录
        /// </summary>
        public void ReqSpQueryHisAssetTransfer(string startDate, string endDate, string senderId = "")
        {
            // The start and end dates are passed on as given; their format is not checked here.
            var map = new Dictionary<string, object>
            {
                { "START_DATE", startDate },
                { "END_DATE", endDate }
            };
            SendTradeRequest(map, FuncType.FUNC_SP_QUERY_HIS_ASSET_TRANSFER, senderId);
        }
        /// <summary>
        /// 股票可买
        /// </summary>
        public void ReqSpBuyAvailable(string stockCode, double entrustPrice, string senderId = "")
        {
            // The price is formatted with InvariantCulture, so the decimal separator is always
            // '.'. For example, 12.5 becomes "12.5" even on a system whose locale would write
            // "12,5".
            var map = new Dictionary<string, object>
            {
                { "CURRENCY_TYPE", "RMB" },
                { "MARKET_CODE", "1" },
                { "STOCK_CODE", stockCode },
                { "ENTRUST_PRICE", entrustPrice.ToString(CultureInfo.InvariantCulture) }
            };
            SendTradeRequest(map, FuncType.FUNC_SP_BUY_AVAILABLE, senderId);
        }
        /// <summary>
        /// 股票可卖
        /// </summary>
        public void ReqSpSellAvailable(string stockCode, string senderId = "")
        {
            // Same fixed currency and market as the buy check, but no price is sent.
            var map = new Dictionary<string, object>
            {
                { "CURRENCY_TYPE", "RMB" },
                { "MARKET_CODE", "1" },
                { "STOCK_CODE", stockCode }
            };
            SendTradeRequest(map, FuncType.FUNC_SP_SELL_AVAILABLE, senderId);
        }
        /// <summary>
        /// 模拟炒股当日委托单查询
        /// </summary>
        public void ReqSpQueryOrder(string senderId = "")
        {
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_SP_QUERY_ORDER, senderId);
        }
        /// <summary>
        /// 模拟炒股当日成交单查询
        /// </summary>
        public void ReqSpQueryTrade(string senderId = "")
        {
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_SP_QUERY_TRADE, senderId);
        }
        /// <summary>
        /// 历史成交查询
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public void ReqSpQueryHisTrade(string startDate, string endDate, string senderId = "")
        {
            // The dates are sent unchanged under START_DATE and END_DATE, as in the other history
            // queries.
            var map = new Dictionary<string, object>
            {
                { "START_DATE", startDate },
                { "END_DATE", endDate }
            };
            SendTradeRequest(map, FuncType.FUNC_SP_QUERY_HIS_TRADE, senderId);
        }
        /// <summary>
        /// 历史委托查询
        /// </summary>
        public void ReqSpQueryHisEntrust(string startDate, string endDate, string senderId = "")
        {
            var map = new Dictionary<string, object>
            {
                { "START_DATE", startDate },
                { "END_DATE", endDate }
            };
            SendTradeRequest(map, FuncType.FUNC_SP_QUERY_HIS_ENTRUST, senderId);
        }
        /// <summary>
        /// 模拟炒股未了结委托单查询
        /// </summary>
        public void ReqSpQueryCancelOrder(string senderId = "")
        {
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, FuncType.FUNC_SP_QUERY_CANCEL_ORDER, senderId);
        }
        /// <summary>
        /// 模拟炒股撤单
        /// </summary>
        public void ReqSpOrderWithdraw(string withdrawEntrustNo, string senderId = "")
        {
            // A withdrawal is sent only when a money account is known. Otherwise the call returns
            // quietly without sending anything.
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("MONEY_ACCOUNT"))
            {
                var map = new Dictionary<string, object>
                {
                    { "MONEY_ACCOUNT", CoreCache.Instance().CurrentUserInfo["MONEY_ACCOUNT"] },
                    { "CURRENCY_TYPE", "RMB" },
                    { "WITHDRAW_ENTRUST_NO", withdrawEntrustNo }
                };
                SendTradeRequest(map, FuncType.FUNC_SP_ORDER_WITHDRAW, senderId);
            }
        }
        #endregion
    }
}
