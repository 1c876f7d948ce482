/*
 * Manages one shared client communication hub. It wires handlers onto the trade and common network
 * sessions that ConnectionManager supplies, and splits each incoming WfMessage into units. Each
 * unit is decoded into a WfDataSet and passed to DispatchTradeResponse. Outgoing trade queries and
 * fund operations are built as key/value dictionaries and sent through SendTradeRequest with a
 * TradeFuncNo function number. Listeners live in two registries: common listeners in one
 * concurrent map keyed by registration ID, and trade listeners grouped per account. The account
 * key is the cached client_user_id, or "HQ" when none is cached, so the order of login and
 * registration decides which bucket a listener lands in.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Properties;
using Ralrorio.Base.Util;
using Ralrorio.Comm;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Protocol.Tdx;
using Ralrorio.Comm.Protocol.Wfatc;
using Ralrorio.Client.Model;


namespace Ralrorio.Client.Core
{
    /// <summary>
    /// 客户端交易管理类
    /// </summary>
    public partial class CoreComm : AbstractComm
    {
        /// <summary>
        /// Lazily created single instance; Locked guards only its creation inside Instance.
        /// </summary>
        private static CoreComm _instance;
        private static readonly object Locked = new object();

        /// <summary>
        /// Common listeners keyed by registration ID; because registration uses TryAdd, a second
        /// registration with an existing ID is ignored and the first listener stays.
        /// </summary>
        private readonly ConcurrentDictionary<string, ICommonAccept> _commonAcceptDictionary;
        /// <summary>
        /// Maps an account key to a ConcurrentDictionary&lt;string, ITradeAccept&gt; stored as
        /// object, so every read casts it back; the outer Dictionary itself is a plain,
        /// non-concurrent collection.
        /// </summary>
        private readonly Dictionary<string, object> _userTradeAcceptDictionary;

        /// <summary>
        /// Created unsignaled in the constructor and not set or waited on anywhere in this code.
        /// </summary>
        private AutoResetEvent myLoginEvent;
        /// <summary>
        /// Read on every call, so the bucket used by register and unregister follows whatever user
        /// info is cached at that moment.
        /// </summary>
        private string CurrentAccount
        {
            get
            {
                // A listener registered before client_user_id is cached goes into the "HQ" bucket;
                // after login, UnRegisterTradeAccept looks in the user's bucket and will not find
                // that ID.
                if (CoreCache.Instance().CurrentUserInfo.ContainsKey("client_user_id"))
                {
                    return CoreCache.Instance().CurrentUserInfo["client_user_id"];
                }
                else
                {
                    //使用默认令牌
                    return "HQ";
                }
            }
        }

        /// <summary>
        /// Private, so the only way to obtain an instance is Instance().
        /// </summary>
        CoreComm()
        {
            _commonAcceptDictionary = new ConcurrentDictionary<string, ICommonAccept>();
            _userTradeAcceptDictionary = new Dictionary<string, object>();
            myLoginEvent = new AutoResetEvent(false);
        }

        /// <summary>
        /// Double-checked creation: the outer null test skips the lock once the instance exists,
        /// and the inner test stops two threads that both saw null from each building an instance.
        /// </summary>
        public static CoreComm Instance()
        {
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

        #region 初始化连接

        /// <summary>
        /// Has an empty body in this class, so calling it neither fetches nor connects a session.
        /// </summary>
        public override void InitQuote(ISession session = null)
        {
        }

        /// <summary>
        /// 初始化极速单连接
        /// </summary>
        public override void InitQuoteSp(ISession session = null)
        {
        }

        /// <summary>
        /// 初始化交易连接
        /// </summary>
        public override void InitTrade(ISession session = null)
        {
            // With no session passed in, the trade session is looked up by name at the last saved
            // trade site, which TradeCreated updates on each successful connect.
            if (session == null)
            {
                session = ConnectionManager.Instance().GetSession(ConstData.TradeSessionName, Settings.Default.DefaultTradeSite, true);
            }

            if (session != null)
            {
                // The attribute is a once-only flag; without it, each call to InitTrade on the
                // same session would attach another copy of every handler and each event would be
                // handled several times.
                if (session.GetAttribute("session_initialized") == null)
                {
                    session.Created += TradeCreated;
                    session.Closed += TradeClosed;
                    session.ConnectTimeout += TradeConnectTimeout;
                    session.MessageReceived += TradeMessageReceived;
                    session.ExceptionCaught += TradeExceptionCaught;
                    session.SetAttribute("session_initialized", true);
                }

                // Connects only when the session is not already connected, so calling InitTrade
                // again on a live session does not start a second connection.
                if (!session.IsConnected)
                {
                    session.Connect();
                }
            }
        }

        /// <summary>
        /// 初始化通用连接
        /// </summary>
        public override void InitCommon(ISession session = null)
        {
            // Same wiring pattern as InitTrade, but with the common session name, the
            // DefaultCommonSite setting and the Common* handlers.
            if (session == null)
            {
                session = ConnectionManager.Instance().GetSession(ConstData.CommonSessionName, Settings.Default.DefaultCommonSite, true);
            }

            if (session != null)
            {
                if (session.GetAttribute("session_initialized") == null)
                {
                    session.Created += CommonCreated;
                    session.Closed += CommonClosed;
                    session.ConnectTimeout += CommonConnectTimeout;
                    session.MessageReceived += CommonMessageReceived;
                    session.ExceptionCaught += CommonExceptionCaught;
                    session.SetAttribute("session_initialized", true);
                }

                if (!session.IsConnected)
                {
                    session.Connect();
                }
            }
        }

        /// <summary>
        /// Broadcasts a connected status for the trade connection and stores the site name, so a
        /// later InitTrade without a session reconnects to the same site.
        /// </summary>
        private void TradeCreated(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;
            PrintConnInfo(client, "交易服务器连接！");
        MessageCenter.Instance().GotMessage( CtrlMessage.CreateMessage(MessageType.ConnStatusChange,
                new ConnStatusField { ConnTypeValue =ConnType.ConnTrade, ConnStatusValue = ConnStatus.Connected }));
            // When the sender is not a NetClient, client is null and the saved default site is
            // left unchanged.
            if (client != null) Settings.Default.DefaultTradeSite = client.SiteItem.SiteName;
        }

        /// <summary>
        /// On disconnect, three notices go out in this order: close trade without a prompt, a
        /// disconnected status for the trade connection, and an MVVM Light "Trade_Needlogin"
        /// notification for whoever handles re-login.
        /// </summary>
        private void TradeClosed(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;
            PrintConnInfo(client, "与交易服务器断开！");
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.CloseTradeNoPrompt));
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ConnStatusChange,
                new ConnStatusField { ConnTypeValue = ConnType.ConnTrade, ConnStatusValue = ConnStatus.DisConnected }));

            Messenger.Default.Send<NotificationMessage>(new NotificationMessage("Trade_Needlogin"));
        }

        private void TradeConnectTimeout(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;
            PrintConnInfo(client, "连接交易服务器超时！");
        }

        /// <summary>
        /// Logs the server name and site when the sender is a NetClient, then always logs the
        /// exception message and stack trace; e.Exception is read without a null check.
        /// </summary>
        private void TradeExceptionCaught(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;
            if (client != null)
                PrintConnInfo( "ExceptionCaught，server : " + client.ServerName + ", address : " + client.SiteItem +
                               ", userData : ");
            PrintConnInfo(e.Exception.Message);
            PrintConnInfo(e.Exception.StackTrace);
        }

        /// <summary>
        /// Only WfMessage payloads are handled; any other message type is dropped without logging.
        /// </summary>
        private void TradeMessageReceived(object sender, NetEventArgs e)
        {
            var message = e.Message as WfMessage;
            if (message != null)
            {
                // A non-zero ErrorNo rejects the whole message, so none of its units reach
                // HandleTradeMessage.
                if (message.ErrorNo == 0)
                {
                    var messageUnits = message.MessageUnits;
                    if (messageUnits.Count > 0)
                    {
                        // One reply can carry several units, and each is decoded and dispatched on
                        // its own.
                        foreach (var messageUnit in messageUnits)
                        {
                            HandleTradeMessage(messageUnit);
                        }
                    }
                    else
                    {
                        PrintConnInfo("返回数据为空！");
                    }
                }
                else
                {
                    PrintConnInfo("错误号：" + message.ErrorNo + ", 错误信息：" + message.ErrorInfo);
                }
            }

        }

        /// <summary>
        /// Decodes the unit into a WfDataSet before dispatching. Exceptions thrown during dispatch
        /// are logged and swallowed, so the remaining units of the same message are still
        /// processed.
        /// </summary>
        private void HandleTradeMessage(WfMessageUnit message)
        {
            var returnMessage = WfDataSet.GetWfDataSet(message);
            try
            {
                DispatchTradeResponse(returnMessage);
            }
            catch (Exception ex)
            {
                WfLogger.Error("Handle trade message error: " + WfUtil.GetExceptionMessage(ex));
            }

            // Checked after dispatch, so listeners receive failing replies too; this only adds a
            // log line with the function number and error text.
            if (returnMessage.ReturnCode != 0)
            {
                PrintConnInfo("error no 请求功能号 " + message.FuncNo + "返回结果 errorInfo:" + returnMessage.ErrorInfo);
            }
        }

        /// <summary>
        /// 注册交易消息接收接口
        /// </summary>
        /// <param name="id">注册ID</param>
        /// <param name="accept"></param>
        public void RegisterTradeAccept(string id, ITradeAccept accept)
        {
            // The null-conditional skips registration only when GetDictionary returns null, which
            // happens when the account key is null or empty; a duplicate ID in the bucket is
            // ignored by TryAdd.
            GetDictionary(CurrentAccount)?.TryAdd(id, accept);
        }

        /// <summary>
        /// Returns the account's bucket, creating an empty one on first use unless createIfNotExist
        /// is false, in which case an unknown key yields null. Example: the first
        /// GetDictionary("HQ") adds an empty map under "HQ" and returns it, and later calls return
        /// that same map.
        /// </summary>
        private ConcurrentDictionary<String, ITradeAccept> GetDictionary(String key, bool createIfNotExist = true)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            if (!_userTradeAcceptDictionary.ContainsKey(key))
            {
                if (createIfNotExist)
                {
                    _userTradeAcceptDictionary.Add(key, new ConcurrentDictionary<String, ITradeAccept>());
                }
                else
                {
                    return null;
                }
            }

            return (ConcurrentDictionary<String, ITradeAccept>) _userTradeAcceptDictionary[key];
        }

        /// <summary>
        /// 注销某用户的所有交易消息接收接口
        /// </summary>
        /// <param name="userToken"></param>
        public void UnRegisterTradeAcceptByUser(String userToken)
        {
            // For a known token, every listener in its bucket is disposed, then the bucket is
            // cleared and removed; an unknown token does nothing. The values are copied with
            // ToList before disposing.
            if (_userTradeAcceptDictionary.ContainsKey(userToken))
            {
                var map = (ConcurrentDictionary<String, ITradeAccept>)_userTradeAcceptDictionary[userToken];
                map.Values.ToList().ForEach(accept => accept.Dispose());
                map.Clear();
                _userTradeAcceptDictionary.Remove(userToken);
            }
        }

        /// <summary>
        /// 注销当前用户的交易消息接收接口
        /// </summary>
        /// <param name="id">注册ID</param>
        public void UnRegisterTradeAccept(string id)
        {
            // Removes the ID only from the current account's bucket and does not dispose the
            // listener, unlike UnRegisterTradeAcceptByUser.
            if (_userTradeAcceptDictionary.ContainsKey(CurrentAccount))
            {
                var map = (ConcurrentDictionary<String, ITradeAccept>)_userTradeAcceptDictionary[CurrentAccount];
                if (map.ContainsKey(id))
                {
                    ITradeAccept removeObject;
                    map.TryRemove(id, out removeObject);
                }
            }
        }

        public void ResetTradeAccept()
        {
            // All disposals across all accounts happen before any bucket is removed.
            foreach (var map in _userTradeAcceptDictionary.Values)
            {
                ((ConcurrentDictionary<string, ITradeAccept>) map).Values.ToList().ForEach(accept => accept.Dispose());
            }
            // Every account's listeners are disposed, and every account entry is then removed
            // from the map.
            foreach (var key in _userTradeAcceptDictionary.Keys.ToList())
            {
                // Keys were copied with ToList because removing entries while enumerating the live
                // key collection of a Dictionary throws InvalidOperationException.
                _userTradeAcceptDictionary.Remove(key);
            }
        }

        /// <summary>
        /// 注册通用消息接收接口（CommonAccept）
        /// （通用消息接收接口获得原生的交易响应消息）
        /// </summary>
        /// <param name="id">注册ID</param>
        /// <param name="accept"></param>
        public void RegisterCommonAccept(string id, ICommonAccept accept)
        {
            // A repeated ID is ignored, and the false result of TryAdd is discarded, so the caller
            // is not told.
            _commonAcceptDictionary.TryAdd(id, accept);
        }

        /// <summary>
        /// 注销通用消息接收接口（CommonAccept）
        /// </summary>
        /// <param name="id">注册ID</param>
        public void UnRegisterCommonAccept(string id)
        {
            // An unknown ID is ignored; a removed listener is dropped without being disposed.
            if (_commonAcceptDictionary.ContainsKey(id))
            {
                ICommonAccept removeObject;
                _commonAcceptDictionary.TryRemove(id, out removeObject);
            }
        }

        /// <summary>
        /// 查询客户等级信息
        /// </summary>
        /// <param name="senderId"></param>
        public void ReqQueryClientLevel(string senderId="")
        {
            // Sends an empty request body; the function number alone selects the query, and
            // senderId defaults to an empty string.
            var req = new Dictionary<String, Object>();
            SendTradeRequest(req, TradeFuncNo.FlyTgateClientKindaryQuery, senderId);
        }
        /// <summary>
        /// 查询客户积分信息
        /// </summary>
        /// <param name="senderId"></param>
        public void ReqQueryClientIntegral(string senderId="")
        {
            // Empty body; only the function number differs from the client level query.
            var req = new Dictionary<String, Object>();
            SendTradeRequest(req, TradeFuncNo.FlyTgateClientConScore, senderId);
        }
        /// <summary>
        /// 查询客户历年解冻金额
        /// </summary>
        /// <param name="senderId"></param>
        public void ReqQueryClientScoreUnfreeze(string senderId="")
        {
            // Empty body sent with the score-unfreeze function number.
            var req = new Dictionary<String, Object>();
            SendTradeRequest(req, TradeFuncNo.FlyTgateClientScoreUnfreeze, senderId);
        }
        /// <summary>
        /// 查询客户个人信息
        /// </summary>
        /// <param name="senderId"></param>
        public void ReqQueryUserInfo(string senderId = "")
        {
            var req = new Dictionary<String, Object>();
            // Sends an empty body under the FlyTgateClientLogon function number.
            SendTradeRequest(req, TradeFuncNo.FlyTgateClientLogon, senderId);
        }

        /// <summary>
        /// 查询资金【极速】
        /// </summary>
        public void ReqSpQueryAsset(string senderId = "")
        {
            // Empty body; the function number selects the asset query.
            var req = new Dictionary<String, Object>();
            SendTradeRequest(req, TradeFuncNo.SpQueryAsset, senderId);
        }

        /// <summary>
        /// 查询持仓【极速】
        /// </summary>
        public void ReqSpQueryPosition(string stockCode = "", string senderId = "")
        {
            // The request is sent empty; stockCode is not placed into it, so the query carries no
            // code filter.
            var req = new Dictionary<String, Object>();
            SendTradeRequest(req, TradeFuncNo.SpQueryPosition, senderId);
        }

        /// <summary>
        /// 查询划款【极速】
        /// 需要用户手动转入或者转出的费用
        /// 仅用于【极速交易】接口
        /// </summary>
        /// <param name="money"></param>
        /// <param name="remark"></param>
        /// <param name="senderId"></param>
        public void ReqSpFundsIn(string money,string remark = "", string senderId = "")
        {
            // Sent only when client_user_id is cached; otherwise the method returns without
            // sending anything or telling the caller. money and remark go out as the given
            // strings, unchecked.
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("client_user_id"))
            {
                var req = new Dictionary<String, Object>()
                {
                    {"client_user_id",CoreCache.Instance().CurrentUserInfo["client_user_id"]},
                    {"funds_flag","1"},
                    {"money", money},
                    {"remark", remark},
                    {"client_type", "trade"}
                };
                // The request is built and sent with FlyTgateOtherFunds only inside the
                // client_user_id check above.
                SendTradeRequest(req, TradeFuncNo.FlyTgateOtherFunds, senderId);
            }
        }   /// <summary>
        /// 查询划款【极速】
        /// 需要用户手动转入或者转出的费用
        /// 仅用于【极速交易】接口
        /// </summary>
        /// <param name="money"></param>
        /// <param name="remark"></param>
        /// <param name="senderId"></param>
        public void ReqSpFundsOut(string money, string remark = "", string senderId = "")
        {
            // Builds exactly the same body as ReqSpFundsIn, including funds_flag "1"; only the
            // function number FlyTgateOtherFundsOut differs.
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("client_user_id"))
            {
                var req = new Dictionary<String, Object>()
                {
                    {"client_user_id",CoreCache.Instance().CurrentUserInfo["client_user_id"]},
                    {"funds_flag","1"},
                    {"money", money},
                    {"remark", remark},
                    {"client_type", "trade"}
                };
                SendTradeRequest(req, TradeFuncNo.FlyTgateOtherFundsOut, senderId);
            }
        }

        /// <summary>
        /// 查询当日资金转账记录
        /// </summary>
        /// <param name="senderId"></param>
        public void ReqSpQueryAssetTransfer(string senderId = "")
        {
            // Empty body; the function number selects the transfer records for the current day.
            var req = new Dictionary<String, Object>();
            SendTradeRequest(req, TradeFuncNo.FlyTgateAssetTransfer, senderId);
        }
        /// <summary>
        /// 查询历史资金转账记录
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="senderId"></param>
        public void ReqSpQueryHisAssetTransfer(String startDate, String endDate, string senderId = "")
        {
            // Dates are passed through as given strings under begindate and enddate, with no
            // format or order check here.
            var req = new Dictionary<String, Object>()
            {
                {"begindate",startDate},
                {"enddate",endDate}
            };
            SendTradeRequest(req, TradeFuncNo.FlyTgateAssetTransferHis, senderId);
        }

        /// <summary>
        /// 查询可买【极速】
        /// </summary>
        public void ReqSpBuyAvailable(string stockCode, double entrustPrice, string senderId = "")
        {
            // The price is formatted with InvariantCulture, so the decimal separator is always a
            // dot; for example, 12.5 becomes "12.5" even under a locale that writes "12,5".
            var req = new Dictionary<String, Object>()
            {
                {"client_type", "trade"},
                {"funds_flag", "1"},
                {"stock_code", stockCode},
                {"entrust_price", entrustPrice.ToString(System.Globalization.CultureInfo.InvariantCulture)}
            };
            SendTradeRequest(req, TradeFuncNo.SpQueryBuyAvailable, senderId);
        }

        /// <summary>
        /// 查询可卖【极速】
        /// </summary>
        public void ReqSpSellAvailable(string stockCode, string senderId = "")
        {
            // Same fields as the buy-available query, minus the price.
            var req = new Dictionary<String, Object>()
            {
                {"client_type", "trade"},
                {"funds_flag", "1"},
                {"stock_code", stockCode}
            };
            SendTradeRequest(req, TradeFuncNo.SpQuerySellAvailable, senderId);
        }

        /// <summary>
        /// 查询委托【极速】
        /// </summary>
        public void ReqSpQueryOrder(string senderId = "")
        {
            // Empty body; the function number selects today's orders.
            var req = new Dictionary<String, Object>();
            SendTradeRequest(req, TradeFuncNo.SpQueryOrder, senderId);
        }

        /// <summary>
        /// 查询成交【极速】
        /// </summary>
        public void ReqSpQueryTrade(string senderId = "")
        {
            // Empty body; the function number selects today's trades.
            var req = new Dictionary<String, Object>();
            SendTradeRequest(req, TradeFuncNo.SpQueryTrade, senderId);
        }

        /// <summary>
        /// 查询历史成交【极速】
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="senderId"></param>
        public void ReqSpQueryHisTrade(String startDate, String endDate, string senderId = "")
        {
            // Same begindate/enddate pattern as the historical transfer query.
            var req = new Dictionary<String, Object>()
            {
                {"begindate",startDate},
                {"enddate",endDate},
            };
            SendTradeRequest(req, TradeFuncNo.SpQueryHisTrade, senderId);
        }

        /// <summary>
        /// 查询历史委托【极速】
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="senderId"></param>
        public void ReqSpQueryHisEntrust(String startDate, String endDate, string senderId = "")
        {
            // Same date fields as ReqSpQueryHisTrade; only the function number differs.
            var req = new Dictionary<String, Object>()
            {
                {"begindate",startDate},
                {"enddate",endDate},
            };
            SendTradeRequest(req, TradeFuncNo.SpQueryHisEntrust, senderId);
        }

        /// <summary>
        /// 查询可撤单【极速】
        /// </summary>
        public void ReqSpQueryCancelOrder(string senderId = "")
        {
            // Empty body; the function number selects orders that can still be withdrawn.
            var req = new Dictionary<String, Object>();
            SendTradeRequest(req, TradeFuncNo.SpQueryWithdrawableOrder, senderId);
        }

        /// <summary>
        /// 委托撤单【极速】
        /// </summary>
        public void ReqSpOrderWithdraw(string withdrawEntrustNo, string senderId = "")
        {
            // Sent only when client_user_id is cached, carrying that ID and the given entrust
            // number under withdraw_entrust_no; otherwise nothing is sent.
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("client_user_id"))
            {
                var req = new Dictionary<String, Object>()
                {
                    {"client_user_id",CoreCache.Instance().CurrentUserInfo["client_user_id"]},
                    {"client_type", "trade"},
                    {"withdraw_entrust_no", withdrawEntrustNo}
                };
                SendTradeRequest(req, TradeFuncNo.SpOrderWithdraw, senderId);
            }
        }



        #endregion

    }
}
