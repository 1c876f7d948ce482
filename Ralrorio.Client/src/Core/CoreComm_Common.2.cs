/*
 * Builds requests for a common server connection and a trade channel, and routes replies from the
 * common server to registered listeners. Load, share-info and suggestion requests are wrapped by
 * SendCommonRequest into a one-unit message on the "CONN_COMMON" session. If that session exists
 * but is not connected, the request is not sent and a connect is started instead. When
 * CommonCreated runs, it reports the connected state and at once sends the load request. Incoming
 * messages go from CommonMessageReceived through HandleCommonMessage to DispatchCommonResponse,
 * which picks a callback by function number and calls it on every entry of
 * _commonAcceptDictionary. The advisory and bank methods only build key maps and pass them to
 * SendTradeRequest with a sender id.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Forms.msgbox;
using Ralrorio.Base.Util;
using Ralrorio.Comm;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Message;
using Ralrorio.Comm.Protocol.Wfatc;
using Ralrorio.Base.Properties;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {
        #region 行情相关

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqLoad()
        {
            // Builds the load request sent when the common connection comes up. The map keys are
            // the field names the server reads.
            var funcmap = new Dictionary<string, object>();
            // login_way depends on the configured app type: "study" maps to "weihu" and "trade"
            // maps to "weituo". Any other value leaves the key out of the request.
            if (Settings.Default.AppType == "study")
            {
                funcmap["login_way"] = "weihu";
            }
            else if (Settings.Default.AppType == "trade")
            {
                funcmap["login_way"] = "weituo";
            }
            // The assembly version string has dot-separated parts. bus_info uses the full string,
            // while app_version uses a shortened one.
            var strAss = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            var version = strAss.Remove(strAss.LastIndexOf('.'));
            // Drops one more part, so "1.2.3" becomes "1.2". The original string therefore needs
            // at least two dots.
            funcmap["app_version"] = version.Remove(version.LastIndexOf('.'));
            // Adds the device fingerprint from FingerInfo. ReqSuggest appends the same fingerprint
            // to its text.
            funcmap["hardware_info"] = FingerInfo.Value();
            funcmap["if_channelpara"] = 0;
            funcmap["format_type"] = "json";
            funcmap["bus_info"] = SystemInfomation.GetInstance().GetOSVersion() + "_" + strAss;

            // Not sent if the common session is missing or disconnected; see SendCommonRequest.
            SendCommonRequest(funcmap, "2585");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryShareInfo(string symbol)
        {
            var funcmap = new Dictionary<string, object>();
            // The symbol is sent as given, with no empty check, unlike the trade request builders
            // below.
            funcmap["cat_code"] = symbol;

            SendCommonRequest(funcmap, "2221");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSuggest(string suggest)
        {
            // Uses the same version fields as ReqLoad, but login_way is always "weihu" whatever
            // the app type is.
            var funcmap = new Dictionary<string, object>();
            funcmap["login_way"] = "weihu";
            var strAss = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            var version = strAss.Remove(strAss.LastIndexOf('.'));
            funcmap["app_version"] = version.Remove(version.LastIndexOf('.'));
            funcmap["bus_info"] = SystemInfomation.GetInstance().GetOSVersion() + "_" + strAss;
            // The suggestion text goes under a key equal to the function number, with the
            // fingerprint appended and a trailing semicolon. For example, "abc" becomes
            // "abc&finger=<fingerprint>;".
            funcmap["49999"] = suggest + "&finger=" + FingerInfo.Value() + ";";

            SendCommonRequest(funcmap, "49999");
        }

        #endregion

        /// <summary>
        /// 向服务器发送公共业务请求
        /// </summary>
        /// <param name="map">消息内容</param>
        /// <param name="funcNo">功能号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendCommonRequest(Dictionary<string, object> map, string funcNo)
        {
            // Every common request becomes a message with system number 101 that carries exactly
            // one unit. That unit holds the function number and the caller's map.
            var message = new WfMessage();
            message.SystemNo = 101;
            var wfInfoData = new WfMessageUnit
            {
                FuncNo = funcNo,
                Data = map
            };
            message.MessageUnits.Add(wfInfoData);
            // Looks up the common session by name. If it is null, the method returns and the
            // request is dropped silently.
            var session = ConnectionManager.Instance().GetSession("CONN_COMMON", "", false);
            if (session != null)
            {
                if (session.IsConnected)
                {
                    // Only a connected session writes the message.
                    session.Write(message);
                }
                else
                {
                    // A disconnected session starts a connect instead of writing, and this message
                    // is not kept for later. Once connected, CommonCreated sends ReqLoad, but any
                    // other request made while disconnected has to be sent again by its caller.
                    session.Connect();
                }
            }
        }

        #region 公共服务器回调函数

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CommonCreated(object sender, NetEventArgs e)
        {
            // The sender may not be a NetClient. In that case client is null, and it is passed to
            // PrintConnInfo as is.
            var client = sender as NetClient;

            PrintConnInfo(client, "建立连接");

            //发送消息中心消息
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ConnStatusChange, new ConnStatusField()
                                                { ConnTypeValue = ConnType.ConnCommon, ConnStatusValue = ConnStatus.Connected }));
            // ReqLoad is sent after the connected status has been broadcast. Listeners therefore
            // see the status change before any load reply arrives.
            ReqLoad();
            // The site name is saved as the default common site only when the sender is a
            // NetClient. The settings are changed here but not saved here.
            if (client != null)
                Settings.Default.DefaultCommonSite = client.SiteItem.SiteName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
    	private void CommonClosed(object sender, NetEventArgs e)
        {
            // Handles the common connection closing. It logs the event and broadcasts the
            // disconnected state, but does not reconnect.
            var client = sender as NetClient;

            PrintConnInfo(client, "连接关闭");

            //发送消息中心消息
            MessageCenter.Instance().GotMessage(CtrlMessage.CreateMessage(MessageType.ConnStatusChange, new ConnStatusField()
                                                { ConnTypeValue = ConnType.ConnCommon, ConnStatusValue = ConnStatus.DisConnected }));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
    	private void CommonConnectTimeout(object sender, NetEventArgs e)
        {
            // A connect timeout is only logged. No status message is broadcast and no retry is
            // made.
            var client = sender as NetClient;

            PrintConnInfo(client, "连接超时");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
    	private void CommonExceptionCaught(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;

            // Server and site details are logged only when the sender is a NetClient. The
            // exception's message and stack trace are logged in every case.
            if (client != null)
                PrintConnInfo("服务器" + client.ServerName + "IP:" + client.SiteItem + ";");

            // e.Exception is read without a null check, so this handler expects every event it
            // receives to carry an exception.
            PrintConnInfo(e.Exception.Message);
            PrintConnInfo(e.Exception.StackTrace);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
    	private void CommonMessageReceived(object sender, NetEventArgs e)
        {
            // Messages that are not WfMessage are ignored without logging.
            var message = e.Message as WfMessage;
            if (message != null)
            {
                // A nonzero ErrorNo marks the whole message as failed. None of its units are
                // dispatched, and only the error number and text are logged.
                if (message.ErrorNo == 0)
                {
                    var units = message.MessageUnits;
                    if (units.Count > 0)
                    {
                        // Each unit is handled on its own and in order, so one reply message can
                        // trigger several listener callbacks.
                        foreach (var unit in units)
                        {
                            HandleCommonMessage(unit);
                        }
                    }
                    else
                    {
                        // A successful message with no units is logged and produces no callbacks.
                        PrintConnInfo("服务器发送了一个空的应答：message.MessageUnits.Count=0");
                    }
                }
                else
            	{
                    PrintConnInfo("服务器收到一个错误的请求:" + message.ErrorNo + "：" + message.ErrorInfo);
            	}
            }
        }

        /// <summary>
        /// 处理从服务器发送到本地的消息
        /// </summary>
        /// <param name="message">返回报文</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
    	private void HandleCommonMessage(WfMessageUnit message)
        {
            // Turns the unit into a dataset. DispatchCommonResponse uses its FuncNo and the log
            // line below uses its ReturnCode.
            var dataset = WfDataSet.GetWfInfoDataSet(message);

            // Dispatch runs before the return code is checked. Listeners therefore get failed
            // responses too and must check ReturnCode themselves.
            DispatchCommonResponse(dataset);

            // A nonzero return code is logged with the unit's function number after the listeners
            // have run.
            if (dataset.ReturnCode != 0)
            {
                PrintConnInfo("服务器响应" + message.FuncNo + "失败：" + dataset.ErrorInfo);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
    	private void DispatchCommonResponse(WfDataSet dataset)
        {
            // Chooses the listener callback by the dataset's function number. Any number not
            // listed goes to OnUnKnowResposne.
            switch (dataset.FuncNo)
            {
                // Load reply, matching the number ReqLoad sends.
                case "2585":
                    // ToList copies the listener values before the loop. Every listener registered
                    // at that moment is called once, in the copy's order.
                    _commonAcceptDictionary.Values.ToList().ForEach(accept => accept.OnLoadResponse(dataset));
                    break;
                // Share-info reply, matching ReqQueryShareInfo.
                case "2221":
                    _commonAcceptDictionary.Values.ToList().ForEach(accept => accept.OnQueryShareInfo(dataset));
                    break;
                // This number and 2570 have no matching request in this class. Their replies are
                // still routed to their own callbacks.
                case "2571":
                    _commonAcceptDictionary.Values.ToList().ForEach(accept => accept.OnPublicNoticeResponse(dataset));
                    break;
                case "2570":
                    _commonAcceptDictionary.Values.ToList().ForEach(accept => accept.OnUpdateResponse(dataset));
                    break;
                // Suggestion reply, matching ReqSuggest.
                case "49999":
                    _commonAcceptDictionary.Values.ToList().ForEach(accept => accept.OnSuggestResponse(dataset));
                    break;
                // Any other function number, including one with no request here, reaches the
                // OnUnKnowResposne callback.
                default:
                    _commonAcceptDictionary.Values.ToList().ForEach(accept => accept.OnUnKnowResposne(dataset));
                    break;
            }
        }
        #endregion

        #region 投顾业务

        /// <summary>
        /// 投顾列表查询
        /// </summary>
        /// <param name="cfCode">投顾编号</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfItemQuery(string cfCode, string senderId = "")
        {
            // Each advisory request leaves out keys whose argument is null or empty. Here an empty
            // cfCode sends an empty map, and the server's reply decides what that means.
            var funcmap = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cfCode)) funcmap["fund_code"] = cfCode;
            // Trade requests go through SendTradeRequest rather than the common session. senderId
            // is passed through with the request.
            SendTradeRequest(funcmap, "6166", senderId);
        }

        /// <summary>
        /// 购买/赎回投顾
        /// </summary>
        /// <param name="cfCode">投顾编号</param>
        /// <param name="applyAmount">申购金额</param>
        /// <param name="moneyType">币种</param>
        /// <param name="cfPrice">投顾价格</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfSubscribe(string cfCode, string applyAmount, string moneyType, string cfPrice, string senderId = "")
        {
            var funcmap = new Dictionary<string, object>();
            // Arguments are renamed to server field names: cfCode becomes fund_code and cfPrice
            // becomes open_price. Only non-empty values are sent.
            if (!string.IsNullOrEmpty(cfCode)) funcmap["fund_code"] = cfCode;
            if (!string.IsNullOrEmpty(applyAmount)) funcmap["apply_amount"] = applyAmount;
            if (!string.IsNullOrEmpty(moneyType)) funcmap["money_type"] = moneyType;
            if (!string.IsNullOrEmpty(cfPrice)) funcmap["open_price"] = cfPrice;

            SendTradeRequest(funcmap, "6160", senderId);
        }

        /// <summary>
        /// 查询当前签约信息
        /// </summary>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfSubscribeQuery(string senderId = "")
        {
            // Sends an empty map, so the query has no filter fields.
            var funcmap = new Dictionary<string, object>();
            SendTradeRequest(funcmap, "6161", senderId);
        }

        /// <summary>
        /// 持有投顾数据查询
        /// </summary>
        /// <param name="cfCode">持有投顾编号</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfRightsAndInterestsQuery(string cfCode, string senderId = "")
        {
            var funcmap = new Dictionary<string, object>();
            // An empty cfCode leaves out fund_code.
            if (!string.IsNullOrEmpty(cfCode)) funcmap["fund_code"] = cfCode;
            SendTradeRequest(funcmap, "6162", senderId);
        }

        /// <summary>
        /// 交易意向提交
        /// </summary>
        /// <param name="cfCode">持有投顾编号</param>
        /// <param name="entrustAmount">委托数量</param>
        /// <param name="entrustBalance">委托金额</param>
        /// <param name="entrustBs">买卖方向</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfIntentTrade(string cfCode, string entrustAmount, string entrustBalance, string entrustBs, string senderId = "")
        {
            var funcmap = new Dictionary<string, object>();
            // Each of the four fields is added only when its argument is non-empty, so a caller
            // can send any subset.
            if (!string.IsNullOrEmpty(cfCode)) funcmap["fund_code"] = cfCode;
            if (!string.IsNullOrEmpty(entrustAmount)) funcmap["entrust_amount"] = entrustAmount;
            if (!string.IsNullOrEmpty(entrustBalance)) funcmap["entrust_balance"] = entrustBalance;
            if (!string.IsNullOrEmpty(entrustBs)) funcmap["entrust_bs"] = entrustBs;

            SendTradeRequest(funcmap, "6164", senderId);
        }

        /// <summary>
        /// 成交回报申报
        /// </summary>
        /// <param name="cfCode">持有投顾编号</param>
        /// <param name="entrustAmount">委托数量</param>
        /// <param name="entrustBalance">委托金额</param>
        /// <param name="entrustBs">买卖方向</param>
        /// <param name="entrustNum">委托序号</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfDealTrade(string cfCode, string entrustAmount, string entrustBalance, string entrustBs, string entrustNum, string senderId = "")
        {
            var funcmap = new Dictionary<string, object>();
            // Same fields as ReqCfIntentTrade plus entrust_num, each added only when non-empty.
            if (!string.IsNullOrEmpty(cfCode)) funcmap["fund_code"] = cfCode;
            if (!string.IsNullOrEmpty(entrustAmount)) funcmap["entrust_amount"] = entrustAmount;
            if (!string.IsNullOrEmpty(entrustBalance)) funcmap["entrust_balance"] = entrustBalance;
            if (!string.IsNullOrEmpty(entrustBs)) funcmap["entrust_bs"] = entrustBs;
            if (!string.IsNullOrEmpty(entrustNum)) funcmap["entrust_num"] = entrustNum;

            SendTradeRequest(funcmap, "6165", senderId);
        }

        /// <summary>
        /// 交易意向撤销
        /// </summary>
        /// <param name="entrustNum">交易意向提交的返回值entrust_num</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfOrderCancelTrade(string entrustNum, string senderId = "")
        {
            var funcmap = new Dictionary<string, object>();
            // The entrust number from the intent submission is sent under the key init_num, not
            // entrust_num.
            if (!string.IsNullOrEmpty(entrustNum)) funcmap["init_num"] = entrustNum;

            SendTradeRequest(funcmap, "6167", senderId);
        }

        /// <summary>
        /// 代客申报查询
        /// </summary>
        /// <param name="cfCode">投顾编号</param>
        /// <param name="entrustBs">买卖方向</param>
        /// <param name="entrustStatus">委托状态</param>
        /// <param name="mainFlag">主体标志</param>
        /// <param name="clientFlag">委托操作权限</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfSubrogation(string cfCode, string entrustBs, string entrustStatus, string mainFlag, string clientFlag, string senderId = "")
        {
            var funcmap = new Dictionary<string, object>();
            // All five filters are optional, and each is sent only when non-empty.
            if (!string.IsNullOrEmpty(cfCode)) funcmap["fund_code"] = cfCode;
            if (!string.IsNullOrEmpty(entrustBs)) funcmap["entrust_bs"] = entrustBs;
            if (!string.IsNullOrEmpty(entrustStatus)) funcmap["entrust_status"] = entrustStatus;
            if (!string.IsNullOrEmpty(mainFlag)) funcmap["main_flag"] = mainFlag;
            if (!string.IsNullOrEmpty(clientFlag)) funcmap["client_flag"] = clientFlag;

            SendTradeRequest(funcmap, "6168", senderId);
        }

        /// <summary>
        /// 投顾权益方式设置
        /// </summary>
        /// <param name="cfCode">投顾编号</param>
        /// <param name="rightsWay">权益方式</param>
        /// <param name="remark">用户来源</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfRightWaySet(string cfCode, string rightsWay, string remark, string senderId = "")
        {
            var funcmap = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cfCode)) funcmap["fund_code"] = cfCode;
            // rightsWay is sent as rights_way, and remark is sent under the key bak1. Each is sent
            // only when non-empty.
            if (!string.IsNullOrEmpty(rightsWay)) funcmap["rights_way"] = rightsWay;
            if (!string.IsNullOrEmpty(remark)) funcmap["bak1"] = remark;

            SendTradeRequest(funcmap, "6169", senderId);
        }

        #endregion

        #region 银行基金交易

        /// <summary>
        /// 银行客户个人主页
        /// </summary>
        /// <param name="custAcctId">客户账户ID</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqPersonalHomepageCMBC(string custAcctId, string senderId = "")
        {
            // Unlike the advisory requests, the bank requests always include cust_acct_id, even
            // when the value is null or empty.
            var funcmap = new Dictionary<string, object> {{"cust_acct_id", custAcctId}};
            SendTradeRequest(funcmap, "32107", senderId);
        }

        /// <summary>
        /// 银行客户开户前校验
        /// </summary>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqOpenAccountCMBC(string senderId = "")
        {
            var funcmap = new Dictionary<string, object>();
            // Sends an empty map, so the pre-open check has no input fields.
            SendTradeRequest(funcmap, "32108", senderId);
        }

        /// <summary>
        /// 银行客户签约
        /// </summary>
        /// <param name="custAcctId">客户账户ID</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSignBankCMBC(string custAcctId, string senderId = "")
        {
            // Always sends cust_acct_id, even when it is null or empty.
            var funcmap = new Dictionary<string, object> {{"cust_acct_id", custAcctId}};
            SendTradeRequest(funcmap, "32109", senderId);
        }

        /// <summary>
        /// 银行客户解绑
        /// </summary>
        /// <param name="custAcctId">客户账户ID</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqUnBindBankCMBC(string custAcctId, string senderId = "")
        {
            // Always sends cust_acct_id, even when it is null or empty.
            var funcmap = new Dictionary<string, object> {{"cust_acct_id", custAcctId}};
            SendTradeRequest(funcmap, "32110", senderId);
        }

        /// <summary>
        /// 银行客户绑定
        /// </summary>
        /// <param name="custAcctId">客户账户ID</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqBindBankCMBC(string custAcctId, string senderId = "")
        {
            // Always sends cust_acct_id, even when it is null or empty.
            var funcmap = new Dictionary<string, object> {{"cust_acct_id", custAcctId}};
            SendTradeRequest(funcmap, "32111", senderId);
        }

        /// <summary>
        /// 银行客户解约
        /// </summary>
        /// <param name="custAcctId">客户账户ID</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCancelAccountCMBC(string custAcctId, string senderId = "")
        {
            // Always sends cust_acct_id, even when it is null or empty.
            var funcmap = new Dictionary<string, object> {{"cust_acct_id", custAcctId}};
            SendTradeRequest(funcmap, "32112", senderId);
        }

        /// <summary>
        /// 银行客户变更基本信息
        /// </summary>
        /// <param name="custAcctId">客户账户ID</param>
        /// <param name="operFlag">操作标志</param>
        /// <param name="clientName">用户名称</param>
        /// <param name="oldMobileTel">原手机号码</param>
        /// <param name="newMobileTel">新手机号码</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqModifyCashInfo(string custAcctId, string operFlag, string clientName, string oldMobileTel, string newMobileTel, string senderId = "")
        {
            // cust_acct_id and oper_flag are always sent. The name and the old and new phone
            // numbers are added only when non-empty, so the caller picks which details change
            // through operFlag and the fields it fills in.
            var funcmap = new Dictionary<string, object> {{"cust_acct_id", custAcctId}, {"oper_flag", operFlag}};
            if (!string.IsNullOrEmpty(clientName)) funcmap["client_name"] = clientName;
            if (!string.IsNullOrEmpty(oldMobileTel)) funcmap["mobile_tel_old"] = oldMobileTel;
            if (!string.IsNullOrEmpty(newMobileTel)) funcmap["mobile_tel"] = newMobileTel;
            SendTradeRequest(funcmap, "32113", senderId);
        }

        /// <summary>
        /// 银行客户支持的银行卡类型
        /// </summary>
        /// <param name="bankChannel">渠道类型</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSupportBankList(string bankChannel = "", string senderId = "")
        {
            // bank_channel is always present. With the default "", the key is sent with an empty
            // value rather than left out.
            var funcmap = new Dictionary<string, object> {{"bank_channel", bankChannel}};
            SendTradeRequest(funcmap, "32114", senderId);
        }

        /// <summary>
        /// 银行客户短信发送
        /// </summary>
        /// <param name="bankChannel">渠道类型</param>
        /// <param name="elrabexBizType">业务类型</param>
        /// <param name="mobileTel">手机号</param>
        /// <param name="occurBalance">发生金额</param>
        /// <param name="senderId">要求直接返回的原因</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSmsSend(string bankChannel, string elrabexBizType, string mobileTel, string occurBalance = "", string senderId = "")
        {
            // All four keys are always sent. occur_balance defaults to an empty string when no
            // amount applies.
            var funcmap = new Dictionary<string, object> {{"bank_channel", bankChannel}, {"elrabex_biz_type", elrabexBizType}, {"mobile_tel", mobileTel}, {"occur_balance", occurBalance}};
            SendTradeRequest(funcmap, "32115", senderId);
        }

        #endregion
    }
}
