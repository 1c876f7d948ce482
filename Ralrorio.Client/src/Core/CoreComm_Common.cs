/*
 * Builds and sends requests to the common service and to fund and bank-account trade functions,
 * and reacts to events on the common connection. Each Req* method packs its arguments into a
 * string-keyed dictionary and passes it with a function number to SendCommonRequest or
 * SendTradeRequest. SendCommonRequest wraps the dictionary in a WfMessage and writes it to the
 * common session. If that session is not connected, it starts a connect instead. Connection
 * callbacks broadcast status changes through MessageCenter, and a successful connect sends
 * ReqLoad. Received messages are split into units, turned into WfDataSet objects and handed, by
 * function number, to every receiver in _commonAcceptDictionary.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Ralrorio.Base.Api;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Properties;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Comm;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Message;
using Ralrorio.Comm.Protocol.Wfatc;
using System.Linq;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {

        #region CommonService

        /// <summary>
        ///     用户加载资料 FuncNo =1
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqLoad()
        {
            // The request map holds ProjectType, the trimmed major version, the fingerprint, a
            // cache version, a client number and OS details.
            var map = new Dictionary<string, object>();
            // ProjectType is set only for the two recognised AppType values. For any other AppType
            // the key is left out of the request entirely rather than sent empty.
            if (Settings.Default.AppType == OptionUtil.AppTypeLegend.BusinessLogicBase())
            {
                map["ProjectType"] = BaseAppType.DZ.BusinessLogicBase();
            }
            else if (Settings.Default.AppType == OptionUtil.AppTypeLegend.Option1())
            {
                map["ProjectType"] = BaseAppType.ZJ.BusinessLogicBase();
            }
            var versionStr = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            var shortVstr = versionStr.Remove(versionStr.LastIndexOf('.'));
            // A second trim keeps only major.minor, so "1.2.3" becomes "1.2". The string therefore
            // needs at least two dots to get here without an exception.
            map["MajorVersionNo"] = shortVstr.Remove(shortVstr.LastIndexOf('.'));
            map["FingerPrint"] = FingerInfo.Value();
            // CacheVersionNo is always sent as 0, so this request never reports a cached version.
            map["CacheVersionNo"] = 0;
            map["ClientNo"] = "MonitorInvest";
            map["OsName"] = SystemInfomation.GetInstance().GetOSVersion() + "," + versionStr;
            // Goes through SendCommonRequest, so if the common session is down this load request
            // is not written and only a connect is started.
            SendCommonRequest(map, CommonFuncNo.Load);
        }

        /// <summary>
        ///     查询配股概要 FuncNo = 2
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryShareInfo(string symbol)
        {
            // The symbol is stored without any null or empty check. This differs from the trade
            // requests below, which leave out empty values.
            var map = new Dictionary<string, object>();
            map["SecurityCode"] = symbol;
            // The reply comes back through DispatchCommonResponse and reaches receivers as
            // ResQueryShareInfo.
            SendCommonRequest(map, CommonFuncNo.QueryShareInfo);
        }

        /// <summary>
        ///     新功能需求反馈表 FuncNo=5
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSuggest(string suggest)
        {
            // Builds the same version fields as ReqLoad, but without the fingerprint field and
            // cache number.
            var map = new Dictionary<string, object>();
            // ProjectType is always DZ here, whatever Settings.Default.AppType is. ReqLoad, by
            // contrast, picks it from the setting.
            map["ProjectType"] = BaseAppType.DZ.BusinessLogicBase();
            var versionStr = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            var shortVstr = versionStr.Remove(versionStr.LastIndexOf('.'));
            map["MajorVersionNo"] = shortVstr.Remove(shortVstr.LastIndexOf('.'));
            map["OsName"] = SystemInfomation.GetInstance().GetOSVersion() + "," + versionStr;
            // The client fingerprint is added to the text itself after a fixed separator, with a
            // trailing space. The server receives it inside Suggest rather than as its own field.
            map["Suggest"] = suggest + "-客户端唯一码-" + FingerInfo.Value() + " ";
            SendCommonRequest(map, CommonFuncNo.Suggest);
        }

        /// <summary>
        /// Sends one common-service request: one message unit carrying the function number and the
        /// map. The write happens only when a session exists and is connected. If the session is
        /// missing, nothing is sent. If it is disconnected, a connect starts and this message is
        /// not written or stored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendCommonRequest(Dictionary<string, object> map, string funcNo)
        {
            // SystemNo 101 marks the message for the common system. The trade path sets its own
            // fields in SendTradeRequest.
            var requestMessage = new WfMessage { SystemNo = 101 };

            // The dictionary itself becomes the unit's Data. It is serialised when the session
            // writes the message.
            var messageUnit = new WfMessageUnit { FuncNo = funcNo, Data = map };
            requestMessage.MessageUnits.Add(messageUnit);

            // Asks ConnectionManager for the Common session with these fixed arguments. Every
            // common request and every reconnect goes through this single lookup.
            var session = ConnectionManager.Instance().GetSession(NetType.Common, "", false);
            // A null session means the request is dropped without any log line.
            if (session != null)
            {
                if (session.IsConnected)
                {
                    session.Write(requestMessage);
                }
                else
                {
                    // Only a connect is started here. When it succeeds, CommonCreated broadcasts
                    // Connected and sends ReqLoad, but it does not resend the message built above.
                    session.Connect();
                }
            }
        }

        /// <summary>
        /// Handles a successful connection on the common session: it logs, broadcasts
        /// ConnStatus.Connected for ConnCommon, sends ReqLoad and stores the site name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CommonCreated(object sender, NetEventArgs e)
        {
            // The sender may not be a NetClient. In that case client is null, and it is still
            // passed to PrintConnInfo before the null check below.
            var client = sender as NetClient;
            PrintConnInfo(client, "行情服务器成功建立连接");
            MessageCenter.Instance()
                .GotMessage(CtrlMessage.CreateMessage(MessageType.ConnStatusChange, new ConnStatusField
                {
                    ConnTypeValue = ConnType.ConnCommon,
                    ConnStatusValue = ConnStatus.Connected
                }));
            // ReqLoad runs on every successful connect, including reconnects started by
            // SendCommonRequest. Listeners therefore get ResLoad again after each reconnect.
            // The Connected status is broadcast before the load request goes out.
            ReqLoad();
            // The site of the last successful connection is written to DefaultCommonSite, but only
            // when the sender is a NetClient.
            if (client != null)
                Settings.Default.DefaultCommonSite = client.SiteItem.SiteName;
        }

        /// <summary>
        /// Handles a closed common connection: it logs and broadcasts ConnStatus.DisConnected for
        /// ConnCommon. No reconnect starts here; the next SendCommonRequest call starts one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CommonClosed(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;
            PrintConnInfo(client, "行情服务器断开连接");
            MessageCenter.Instance()
                .GotMessage(CtrlMessage.CreateMessage(MessageType.ConnStatusChange, new ConnStatusField
                {
                    ConnTypeValue = ConnType.ConnCommon,
                    ConnStatusValue = ConnStatus.DisConnected
                }));
        }

        /// <summary>
        /// A connect timeout is only logged. Unlike the open and close handlers, no status change
        /// is broadcast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CommonConnectTimeout(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;
            PrintConnInfo(client, "行情服务器连接超时");
        }

        /// <summary>
        /// Logs a failed connection: server name and site item when the sender is a NetClient, then
        /// the exception message and stack trace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CommonExceptionCaught(object sender, NetEventArgs e)
        {
            var client = sender as NetClient;
            if (client != null)
                PrintConnInfo("服务器" + client.ServerName + ":" + client.SiteItem + "连接失败!");
            // Reads e.Exception directly, so this handler expects the event args to carry an
            // exception.
            PrintConnInfo(e.Exception.Message);
            PrintConnInfo(e.Exception.StackTrace);
        }

        /// <summary>
        /// Entry point for replies and pushes on the common session. It checks the message-level
        /// error first, then handles each unit in turn.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CommonMessageReceived(object sender, NetEventArgs e)
        {
            // Anything that is not a WfMessage is ignored without logging.
            var message = e.Message as WfMessage;
            if (message != null)
            {
                // A non-zero ErrorNo rejects the whole message: it is logged and none of its units
                // reach receivers.
                if (message.ErrorNo == 0)
                {
                    var messageUnits = message.MessageUnits;

                    if (messageUnits.Count > 0)
                    {
                        // Units are handled in the order received. Each one is dispatched
                        // separately, so one message can reach receivers several times.
                        foreach (var unit in messageUnits)
                        {
                            HandleCommonMessage(unit);
                        }
                    }
                    else
                    {
                        // A successful message with no units is logged as a parse error, and
                        // nothing is dispatched.
                        PrintConnInfo("解析应答数据错误：应答单元为空");
                    }
                }
                else
                {
                    PrintConnInfo("错误处理：   " + "错误号：" + message.ErrorNo + "  错误信息：" + message.ErrorInfo);
                }
            }
        }

        /// <summary>
        /// Turns one message unit into a WfDataSet, dispatches it to receivers, and then logs any
        /// business error from the server.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HandleCommonMessage(WfMessageUnit message)
        {
            // FuncNo, ReturnCode and ErrorInfo are read from this dataset rather than from the raw
            // unit.
            var dataset = WfDataSet.GetWfInfoDataSet(message);
            // Listeners are called even when ReturnCode is non-zero, and read it from the dataset.
            // The error is logged only after all listeners have run.
            DispatchCommonResponse(dataset);
            if (dataset.ReturnCode != 0)
            {
                PrintConnInfo("服务器处理业务出错[" + message.FuncNo + "]:" + dataset.ErrorInfo);
            }
        }

        /// <summary>
        /// Sends a dataset to every registered receiver, choosing the handler from FuncNo. All
        /// branches work on a list copied from _commonAcceptDictionary.Values at dispatch time.
        /// Receivers added or removed while handlers run therefore do not change the current pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DispatchCommonResponse(WfDataSet dataset)
        {
            // Each reply goes to the Res* handler of its function on every receiver.
            var handlers = new CommonAcceptHandlers { dataset = dataset };
            // Load, QueryShareInfo and Suggest each have their own handler. WindowChange and
            // SubrogationContractSign share ResCommonData.
            switch (dataset.FuncNo)
            {
                //用户加载资料
                case CommonFuncNo.Load:
                    //发送消息
                    var restoreList = _commonAcceptDictionary.Values.ToList();
                    // Every receiver gets ResLoad, both after the connect-time ReqLoad and after
                    // any other load reply.
                    restoreList.ForEach(handlers.ResLoad);
                    break;
                //查询配股概要
                case CommonFuncNo.QueryShareInfo:
                    //发送消息
                    var QueryShareInfoSet = _commonAcceptDictionary.Values.ToList();
                    QueryShareInfoSet.ForEach(handlers.ResQueryShareInfo);
                    break;
                //新功能反馈
                case CommonFuncNo.Suggest:
                    //发送消息
                    var SuggestDataSet = _commonAcceptDictionary.Values.ToList();
                    SuggestDataSet.ForEach(handlers.ResSuggest);
                    break;
                //修改窗口
                case CommonFuncNo.WindowChange:
                    //发送消息
                    var changeDataSet = _commonAcceptDictionary.Values.ToList();
                    // A window change reply goes to the shared ResCommonData handler, so receivers
                    // must check FuncNo on the dataset to tell it apart.
                    changeDataSet.ForEach(handlers.ResCommonData);
                    break;
                //资金归集签署
                case CommonFuncNo.SubrogationContractSign:
                    //发送消息
                    var subrogationContractDataSet = _commonAcceptDictionary.Values.ToList();
                    // A contract signing reply also goes to ResCommonData, the same handler as
                    // WindowChange.
                    subrogationContractDataSet.ForEach(handlers.ResCommonData);
                    break;
                // Any FuncNo without its own case is a push and goes to ResMsgPush.
                default:
                    var defaultCommonDataSet = _commonAcceptDictionary.Values.ToList();
                    defaultCommonDataSet.ForEach(handlers.ResMsgPush);
                    break;
            }
        }


        #endregion

        #region CMBCFund

        /// <summary>
        ///     分级-产品详细 FuncNo = 10001
        /// </summary>
        /// <param name="cfCode">分级基金代码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfItemQuery(string cfCode, string senderId = "")
        {
            // Fund requests add a parameter only when it is non-null and non-empty. A missing
            // cfCode therefore sends a request with no cfCode key, and senderId is passed on
            // unchanged to SendTradeRequest.
            var map = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cfCode))
                map["cfCode"] = cfCode;
            SendTradeRequest(map, TradeFuncNo.CfItemQuery, senderId);
        }

        /// <summary>
        ///     分级-基金认购 FuncNo = 10002
        /// </summary>
        /// <param name="cfCode">分级基金代码</param>
        /// <param name="applyAmount">申请金额</param>
        /// <param name="moneyType">币种（人民币：0，美元：1，港币：2；只允许传入人民币和港币）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfSubscribe(string cfCode, string applyAmount, string moneyType, string cfPrice, string senderId = "")
        {
            // Each of the four fields is checked separately. For example, cfCode "X" with
            // applyAmount "" sends only cfCode, moneyType and cfPrice when those are set.
            var map = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cfCode))
                map["cfCode"] = cfCode;
            if (!string.IsNullOrEmpty(applyAmount))
                map["applyAmount"] = applyAmount;
            if (!string.IsNullOrEmpty(moneyType))
                map["moneyType"] = moneyType;
            if (!string.IsNullOrEmpty(cfPrice))
                map["cfPrice"] = cfPrice;
            SendTradeRequest(map, TradeFuncNo.CfSubscribe, senderId);
        }

        /// <summary>
        ///     分级-查询基金认购费率 FuncNo = 10003
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfSubscribeQuery(string senderId = "")
        {
            // This query takes no parameters, so the map is sent empty.
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, TradeFuncNo.CfSubscribeQuery, senderId);
        }

        /// <summary>
        ///     分级-查询客户分级资产 FuncNo = 10004
        /// </summary>
        /// <param name="cfCode">分级基金代码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfRightsAndInterestsQuery(string cfCode, string senderId = "")
        {
            // Asset query, optionally for one fund. When cfCode is empty the key is left out.
            var map = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cfCode))
                map["cfCode"] = cfCode;
            SendTradeRequest(map, TradeFuncNo.CfRightsAndInterestsQuery, senderId);
        }

        /// <summary>
        ///     分级-意向下载 FuncNo = 10005
        /// </summary>
        /// <param name="cfCode">分级基金代码</param>
        /// <param name="entrustAmount">委托数量（份）（1.限价委托，按限价价格订单的具体份数（份）自行填写；2.市价委托，系统根据当前市价计算份数，客户无需填写。）</param>
        /// <param name="entrustBalance">委托价</param>
        /// <param name="entrustBs">委托标记（0：买；1：卖）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfIntentTrade(string cfCode, string entrustAmount, string entrustBalance,
            string entrustBs, string senderId = "")
        {
            // An intent request carries the same four order fields as ReqCfDealTrade, but not
            // entrustNum.
            var map = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cfCode))
                map["cfCode"] = cfCode;
            if (!string.IsNullOrEmpty(entrustAmount))
                map["entrustAmount"] = entrustAmount;
            if (!string.IsNullOrEmpty(entrustBalance))
                map["entrustBalance"] = entrustBalance;
            if (!string.IsNullOrEmpty(entrustBs))
                map["entrustBs"] = entrustBs;
            SendTradeRequest(map, TradeFuncNo.CfIntentTrade, senderId);
        }

        /// <summary>
        ///     分级-委托下单 FuncNo = 10006
        /// </summary>
        /// <param name="cfCode">分级基金代码</param>
        /// <param name="entrustAmount">委托数量（份）（1.限价委托，按限价价格订单的具体份数（份）自行填写；2.市价委托，系统根据当前市价计算份数，客户无需填写。）</param>
        /// <param name="entrustBalance">委托价</param>
        /// <param name="entrustBs">委托标记（0：买；1：卖）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfDealTrade(string cfCode, string entrustAmount, string entrustBalance,
            string entrustBs, string entrustNum, string senderId = "")
        {
            // Placing an order uses the intent fields plus entrustNum when it is given.
            var map = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cfCode))
                map["cfCode"] = cfCode;
            if (!string.IsNullOrEmpty(entrustAmount))
                map["entrustAmount"] = entrustAmount;
            if (!string.IsNullOrEmpty(entrustBalance))
                map["entrustBalance"] = entrustBalance;
            if (!string.IsNullOrEmpty(entrustBs))
                map["entrustBs"] = entrustBs;
            if (!string.IsNullOrEmpty(entrustNum))
                map["entrustNum"] = entrustNum;
            SendTradeRequest(map, TradeFuncNo.CfDealTrade, senderId);
        }



        /// <summary>
        ///     分级-委托撤单 FuncNo = 10007
        /// </summary>
        /// <param name="entrustNum">委托序号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfOrderCancelTrade(string entrustNum, string senderId = "")
        {
            // The argument named entrustNum is sent under the key "entrustNo".
            var map = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(entrustNum))
                map["entrustNo"] = entrustNum;
            SendTradeRequest(map, TradeFuncNo.CfOrderCancelTrade, senderId);
        }

        /// <summary>
        ///     分级-资金归集 FuncNo = 10008
        /// </summary>
        /// <param name="cfCode">分级基金代码</param>
        /// <param name="entrustBs">委托标记（0：买入；1：卖出）</param>
        /// <param name="entrustStatus">委托状态（0：正常；9：删除）</param>
        /// <param name="mainFlag">是否含主基金状态（0：包含主基金；1：不包含主基金）</param>
        /// <param name="clientFlag">一手户标志（0：不支持；1：支持）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfSubrogation(string cfCode, string entrustBs, string entrustStatus, string mainFlag,
            string clientFlag, string senderId = "")
        {
            // Each of the five filter fields is included only when non-empty, so callers can send
            // any subset.
            var map = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cfCode))
                map["cfCode"] = cfCode;
            if (!string.IsNullOrEmpty(entrustBs))
                map["entrustBs"] = entrustBs;
            if (!string.IsNullOrEmpty(entrustStatus))
                map["entrustStatus"] = entrustStatus;
            if (!string.IsNullOrEmpty(mainFlag))
                map["mainFlag"] = mainFlag;
            if (!string.IsNullOrEmpty(clientFlag))
                map["clientFlag"] = clientFlag;
            SendTradeRequest(map, TradeFuncNo.CfSubrogation, senderId);
        }

        /// <summary>
        ///     分级-份额折算受益级份额处理方式设置 FuncNo = 10009
        /// </summary>
        /// <param name="cfCode">分级基金代码</param>
        /// <param name="rightsWay">收益级份额折算处理方式</param>
        /// <param name="remark">原因（写BC原因）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCfRightWaySet(string cfCode, string rightsWay, string remark, string senderId = "")
        {
            // The three fields are optional in the same way: empty strings are left out of the
            // request.
            var map = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(cfCode))
                map["cfCode"] = cfCode;
            if (!string.IsNullOrEmpty(rightsWay))
                map["rightsWay"] = rightsWay;
            if (!string.IsNullOrEmpty(remark))
                map["remark"] = remark;
            SendTradeRequest(map, TradeFuncNo.CfRightWaySet, senderId);
        }

        #endregion

        #region CMBCOA

        /// <summary>
        ///     个人主页查询 FuncNo=10020
        /// </summary>
        /// <param name="custAcctId">身份证号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqPersonalHomepageCMBC(string custAcctId, string senderId = "")
        {
            // Account-service requests store custAcctId without a null or empty check, so the key
            // is always present, even if its value is null.
            var map = new Dictionary<string, object>();
            map["custAcctId"] = custAcctId;
            SendTradeRequest(map, TradeFuncNo.PersonalHomepageCMBC, senderId);
        }

        /// <summary>
        ///     开户 FuncNo=10021
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqOpenAccountCMBC(string senderId = "")
        {
            // Opening an account sends an empty map. Only the function number and senderId tell
            // the request apart.
            var map = new Dictionary<string, object>();
            SendTradeRequest(map, TradeFuncNo.OpenAccountCMBC, senderId);
        }

        /// <summary>
        ///     签约银行账户 FuncNo=10022
        /// </summary>
        /// <param name="custAcctId">身份证号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSignBankCMBC(string custAcctId, string senderId = "")
        {
            var map = new Dictionary<string, object>();
            map["custAcctId"] = custAcctId;
            SendTradeRequest(map, TradeFuncNo.SignBankCMBC, senderId);
        }

        /// <summary>
        ///     解约银行账户 FuncNo=10023
        /// </summary>
        /// <param name="custAcctId">身份证号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqUnBindBankCMBC(string custAcctId, string senderId = "")
        {
            var map = new Dictionary<string, object>();
            map["custAcctId"] = custAcctId;
            SendTradeRequest(map, TradeFuncNo.UnBindBankCMBC, senderId);
        }

        /// <summary>
        ///     绑定银行账户 FuncNo=10024
        /// </summary>
        /// <param name="custAcctId">身份证号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqBindBankCMBC(string custAcctId, string senderId = "")
        {
            var map = new Dictionary<string, object>();
            map["custAcctId"] = custAcctId;
            SendTradeRequest(map, TradeFuncNo.BindBankCMBC, senderId);
        }

        /// <summary>
        ///     销户 FuncNo=10025
        /// </summary>
        /// <param name="custAcctId">身份证号</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCancelAccountCMBC(string custAcctId, string senderId = "")
        {
            var map = new Dictionary<string, object>();
            map["custAcctId"] = custAcctId;
            SendTradeRequest(map, TradeFuncNo.CancelAccountCMBC, senderId);
        }

        /// <summary>
        ///     修改资金账户信息 FuncNo=10026
        /// </summary>
        /// <param name="custAcctId">身份证号</param>
        /// <param name="operFlag">操作标记（2：修改客户姓名；3：修改预留手机号；4：修改客户姓名和预留手机号）</param>
        /// <param name="clientName">客户姓名（新客户姓名 operFlag=2/4）</param>
        /// <param name="oldMobileTel">证券端
        /// 手机预留号码旧值（operFlag=3/4）证保端
        /// 原TEL号码旧值（operFlag=3/4）</param>
        /// <param name="newMobileTel">证券端
        /// 手机预留号码新值（operFlag=3/4）证保端
        /// 原TEL号码新值（operFlag=3/4）</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqModifyCashInfo(string custAcctId, string operFlag, string clientName, string oldMobileTel,
            string newMobileTel, string senderId = "")
        {
            var map = new Dictionary<string, object>();
            // custAcctId and operFlag are always sent. The remaining fields are added only when
            // non-empty, so with operFlag "2" only clientName is usually given.
            map["custAcctId"] = custAcctId;
            map["operFlag"] = operFlag;
            if (!string.IsNullOrEmpty(clientName))
                map["clientName"] = clientName;
            if (!string.IsNullOrEmpty(oldMobileTel))
                map["oldMobileTel"] = oldMobileTel;
            if (!string.IsNullOrEmpty(newMobileTel))
                map["newMobileTel"] = newMobileTel;
            SendTradeRequest(map, TradeFuncNo.ModifyCashInfo, senderId);
        }

        /// <summary>
        ///     支持行列表 FuncNo=5020
        /// </summary>
        /// <param name="bankChannel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSupportBankList(string bankChannel = "", string senderId = "")
        {
            // bankChannel is always included, even at its default value. An omitted argument
            // therefore sends the key with "" rather than leaving it out.
            var map = new Dictionary<string, object>() {{"bankChannel", bankChannel}};
            SendTradeRequest(map, TradeFuncNo.SupportBankList, senderId);
        }

        #endregion



    }


}
