/*
 * Builds trade and account requests for the middle-tier server. Each public Req method puts its
 * arguments into a string-keyed dictionary, deciding which keys to include, and passes it to the
 * private SendTradeRequest with a fixed function code and the caller's sender id. SendTradeRequest
 * adds session-wide fields to that same dictionary: the cached user id as user_token, a login type
 * and the FingerInfo value. It then builds a TradeData table from the dictionary, wraps it in a
 * WfMessage unit and writes it to the MIDDLE_SERVER session. The methods return nothing, and
 * replies are not handled in this file; CoreCache's CurrentUserInfo must already hold the user's
 * entries before calls that read them.
 */
using System;
using System.Collections.Generic;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Protocol.Wfatc;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Debug;
using Ralrorio.Base.Util;
using System.Net.Sockets;
using System.Runtime.CompilerServices;

namespace Ralrorio.Client.Core
{
    public partial class CoreComm : AbstractComm
    {
        /// <summary>
        /// 申请资料查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqTrusteeshipApplicationQuery(string stockCode = null, string senderId = "")
        {
            // commodity_code is sent only when a code is given. A null stockCode leaves the key
            // out, so the query is not narrowed by commodity, while an empty string is still sent
            // as a value.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (stockCode != null)
            {
                parameters["commodity_code"] = stockCode;
            }

            // This read expects the cached user info to already hold user_id. SendTradeRequest
            // later sends the same value again as user_token.
            parameters["user_id"] = CoreCache.Instance().CurrentUserInfo["user_id"];

            SendTradeRequest(parameters, "730463", senderId);
        }

        /// <summary>
        /// 当日汇总查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqTodaySettle(string moneyType = "0", string senderId = "")
        {
            // moneyType defaults to "0" and is always sent, so a call without arguments still
            // carries money_type with that value.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"money_type",moneyType},
            };

            SendTradeRequest(parameters, "730464", senderId);
        }

        /// <summary>
        /// 当日资金流水查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqTodayFundSerial(string moneyType = "0", string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"money_type",moneyType},
            };

            SendTradeRequest(parameters, "730465", senderId);
        }

        /// <summary>
        /// 当日持仓流水查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqTodayPositionSerial(string senderId = "")
        {
            // There are no query fields of its own, but a fresh writable dictionary is still
            // needed because SendTradeRequest adds login and user fields to it.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {

            };

            SendTradeRequest(parameters, "730466", senderId);
        }

        /// <summary>
        /// 原料的挂售登记查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqOriginalSaleRegistInfoQuery(string stockCode = null, string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (stockCode != null)
            {
                parameters["commodity_code"] = stockCode;
            }

            SendTradeRequest(parameters, "730467", senderId);
        }

        /// <summary>
        /// 原料的挂售申请提交
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqOriginalSaleSubmit(string stockCode, string applyAmount, string applyBalance, string applyFee, string senderId = "")
        {
            // All four values are sent exactly as the caller formatted them; nothing here parses
            // or checks the amounts.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["commodity_code"] = stockCode;
            parameters["apply_amount"] = applyAmount;
            parameters["apply_balance"] = applyBalance;
            parameters["apply_fee"] = applyFee;

            SendTradeRequest(parameters, "730468", senderId);
        }


        /// <summary>
        /// 撤销指定申请编号的市场挂售申请
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqOriginalSaleCancel(string id, string senderId = "")
        {
            // offer_id picks the application to cancel and is passed through unchecked.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["offer_id"] = id;
            SendTradeRequest(parameters, "730469", senderId);
        }

        /// <summary>
        /// 查询客户新增编号查询向指定用户挂售的信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqOriginalSaleInfoQuery(string stockCode = null, string applyStatus = null, string senderId = "")
        {
            // The two filters are independent. Passing only applyStatus sends apply_status without
            // commodity_code, and passing neither sends only the fields SendTradeRequest adds.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (stockCode != null)
            {
                parameters["commodity_code"] = stockCode;
            }
            if (applyStatus != null)
            {
                parameters["apply_status"] = applyStatus;
            }

            SendTradeRequest(parameters, "730470", senderId);
        }

        /// <summary>
        /// 原料市场挂售付款
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqOriginalSalePay(string id, string stockCode, string actualAmount, string actualBalance, string actualFee, string senderId = "")
        {
            // The actual* arguments go out under the same apply_amount, apply_balance and
            // apply_fee keys that ReqOriginalSaleSubmit uses, so the server sees them under the
            // apply_ names.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["offer_id"] = id;
            parameters["commodity_code"] = stockCode;
            parameters["apply_amount"] = actualAmount;
            parameters["apply_balance"] = actualBalance;
            parameters["apply_fee"] = actualFee;

            SendTradeRequest(parameters, "730471", senderId);
        }

        /// <summary>
        /// 向某用户收购方向信息查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqProductAddRegistInfoQuery(string stockCode = null, string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (stockCode != null)
            {
                parameters["commodity_code"] = stockCode;
            }

            SendTradeRequest(parameters, "730472", senderId);
        }

        /// <summary>
        /// 成品增加请求指定申请编号详细信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqProductAddDetailQuery(string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            SendTradeRequest(parameters, "730473", senderId);
        }

        /// <summary>
        /// 提交向指定用户定制成品增加预约申请
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqProductAddPay(string offerId, string detailId, string stockCode,
            string applyBalance, string applyFee, string applyAmount, string senderId = "")
        {
            // All six fields are always sent, null or empty ones included.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["offer_id"] = offerId;
            parameters["detail_id"] = detailId;
            parameters["commodity_code"] = stockCode;
            parameters["apply_balance"] = applyBalance;
            parameters["apply_fee"] = applyFee;
            parameters["apply_amount"] = applyAmount;
            SendTradeRequest(parameters, "730474", senderId);
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqResetPwd(Dictionary<string, object> map, string senderId = "")
        {
            // The caller's own dictionary is sent. Because SendTradeRequest writes into it, after
            // this call the caller will find login_type, oper_channel and, when cached, user_token
            // added to its map.
            SendTradeRequest(map, "123456", senderId);
        }

        /// <summary>
        /// 发送短信
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSendSms(string bizType, string mobile, string clientIp, string codeLength = "", string codeExpiry = "", string senderId = "")
        {
            // These three keys are always present; the optional code settings below are added only
            // when supplied.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"biz_type", bizType},
                { "mobile", mobile},
                { "client_ip", clientIp },
            };

            // code_length and code_expiry are added only when non-empty, so the "" defaults send
            // neither. For example, codeLength "6" with codeExpiry "" sends code_length only.
            if (!String.IsNullOrEmpty(codeLength))
            {
                parameters["code_length"] = codeLength;
            }

            if (!String.IsNullOrEmpty(codeExpiry))
            {
                parameters["code_expiry"] = codeExpiry;
            }

            SendTradeRequest(parameters, "123500", senderId);
        }

        /// <summary>
        /// 持仓明细查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqPositionDetail(string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();

            SendTradeRequest(parameters, "7302742", senderId);
        }

        /// <summary>
        /// 自提申请
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqPickUpApply(string stockCode = "", string takeWay = "", string takeAmount = "", string csDtlId = "", string address = "", string postCode = "", string contact = "", string telephone = "", string remark = "", string senderId = "")
        {
            // Every key is sent even when its argument keeps the "" default, so the server gets
            // empty strings rather than missing fields. Key order differs from parameter order,
            // which has no effect in a dictionary.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"commodity_code",stockCode},
                {"commodity_take_way",takeWay},
                {"take_amount", takeAmount},
                {"cs_dtl_id",csDtlId},
                {"contact",contact},
                {"address",address},
                {"post_code",postCode},
                {"linkmans_telephone",telephone},
                {"remark",remark},
            };

            SendTradeRequest(parameters, "730745", senderId);
        }

        /// <summary>
        /// 自提申请查询接口
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqPickUpApplyQuery(string stockCode = "", string senderId = "")
        {
            // commodity_code is always present and defaults to an empty string.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"commodity_code",stockCode},
            };

            SendTradeRequest(parameters, "730746", senderId);
        }

        /// <summary>
        /// 自提申请撤销
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqPickUpApplyCancel(string takeApplyId = "", string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"take_apply_id",takeApplyId}
            };

            SendTradeRequest(parameters, "7302747", senderId);
        }

        /// <summary>
        /// 配股查询
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqRationQuery(string stockCode = null, string senderId = "")
        {
            // Unlike the other optional-code queries, this key is added even when stockCode keeps
            // its null default, so the dictionary then carries a null value under commodity_code.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"commodity_code",stockCode}
            };

            SendTradeRequest(parameters, "730760", senderId);
        }
        /// <summary>
        /// 配股申报
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqRationBuy(string tgtslNo, string buyAmount, string senderId = "")
        {
            // Both values are passed through as given; this method does no range or format checks.
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                {"tgtsl_no",tgtslNo},
                {"buy_amount",buyAmount}
            };

            SendTradeRequest(parameters, "730763", senderId);
        }
        /// <summary>
        /// 当前持仓对账
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqCurAccountChecking(string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>()
            {

            };

            SendTradeRequest(parameters, "730770", senderId);
        }

        /// <summary>
        /// 历史持仓对账
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqHisAccountChecking(string hisDateBegin, string hisDateEnd, string senderId = "")
        {
            // Both date bounds are sent as given, and nothing here checks their format or that the
            // begin date comes before the end date.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["his_date_begin"] = hisDateBegin;
            parameters["his_date_end"] = hisDateEnd;
            SendTradeRequest(parameters, "730771", senderId);
        }


        /// <summary>
        /// positionStr is checked only for null, so an empty string is still sent as position_str.
        /// The three text filters are dropped when null or empty, and query_des and commodity_type
        /// are always sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryGoodsInfoNoStandard(string positionStr, int limit, string stockCode = "", string productCode = "", string productName = "",string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            if (positionStr != null)
            {
                parameters["position_str"] = positionStr;
            }

            if (!String.IsNullOrEmpty(stockCode))
            {
                parameters["commodity_code"] = stockCode;
            }

            if (!String.IsNullOrEmpty(productCode))
            {
                parameters["product_code"] = productCode;
            }

            if (!String.IsNullOrEmpty(productName))
            {
                parameters["product_name"] = productName;
            }

            // The invariant culture keeps the number's text independent of the thread's culture,
            // so a limit of 20 is always sent as "20".
            parameters["query_des"] = limit.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // commodity_type is fixed at "0" here and in each NoStandard request below.
            parameters["commodity_type"] = "0";
            SendTradeRequest(parameters, "7308002", senderId);
        }

        /// <summary>
        /// The request sends either apply_code or commodity_num, never both, and always includes
        /// the delivery contact fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqDeliveryNoStandard(string stockCode, string productCode,string goodsNum, string address, string postCode, string contact, string telephone,string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["commodity_type"] = "0";
            parameters["commodity_code"] = stockCode;
            
            // For example, productCode "P1" sends apply_code "P1" and ignores goodsNum, while
            // productCode "" or null sends goodsNum as commodity_num.
            if (!String.IsNullOrEmpty(productCode))
            {
                parameters["apply_code"] = productCode;
            }
            else {
                parameters["commodity_num"] = goodsNum;
            }
            parameters["address"] = address;
            parameters["post_code"] = postCode;
            parameters["contact"] = contact;
            parameters["linkmans_telephone"] = telephone;
            SendTradeRequest(parameters, "7308017", senderId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryDeliveryNoStandard(string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["commodity_type"] = "0";

            SendTradeRequest(parameters, "7308026", senderId);
        }

        /// <summary>
        /// With the defaults, commodity_code, product_code and apply_code are all sent as empty
        /// strings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSpCancelDeliveryApplyNoStandard(string stockCode="", string productCode="",string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["commodity_type"] = "0";
            parameters["commodity_code"] = stockCode;
            parameters["product_code"] = productCode;
            // The same productCode value is written under both product_code and apply_code.
            parameters["apply_code"] = productCode;
            SendTradeRequest(parameters, "7308036", senderId);
        }

        /// <summary>
        /// This uses the same function code as ReqSpCancelDeliveryApplyNoStandard but identifies
        /// the application by apply_id instead of the product code.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqSpCancelDeliveryApplyNoStandardEx(string stockCode, string applyId, string senderId = "")
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters["commodity_type"] = "0";
            parameters["commodity_code"] = stockCode;
            parameters["apply_id"] = applyId;
            SendTradeRequest(parameters, "7308036", senderId);
        }

        /// <summary>
        /// 获取出入金银行通道描述
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReqQueryBankChannelDesc(string channelCode,string senderId = "")
        {
            // channel_code is always sent, even when null or empty.
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { "channel_code", channelCode}
            };

            SendTradeRequest(parameters, "904101", senderId);
        }

        /// <summary>
        /// Shared send path for every request in this file. It edits the caller's map in place,
        /// builds the message and writes it only if the middle-server session exists and is
        /// connected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendTradeRequest(Dictionary<string, object> map, String funcNo, String senderId = "")
        {
            //封装成WfMessage发送
            WfMessage message = new WfMessage() { SystemNo = 100 };
            // CtrlToken carries the caller's senderId and UserToken the CurrentAccount; both
            // travel serialized as JSON in the unit's SenderId.
            WfToken token = new WfToken() { CtrlToken = senderId, UserToken = CurrentAccount };
            WfMessageUnit unit = new WfMessageUnit() { FuncNo = funcNo, SenderId = token.ToJson() };
            TradeData item = new TradeData();

            // user_token is added for every function code except "912345", and only when the cache
            // holds user_id. The indexer overwrites any user_token the caller had already put in
            // the map.
            if(funcNo != "912345" && CoreCache.Instance().CurrentUserInfo.ContainsKey("user_id")  ) {
                map["user_token"] = CoreCache.Instance().CurrentUserInfo["user_id"];
            }

            // These two fields are set on every request and overwrite caller values under the same
            // keys. They are written before BuildTable runs, so they are part of the table.
            map["login_type"] = "1";
            map["oper_channel"] = FingerInfo.Value();

            // BuildTable runs only after all map edits are done.
            item.BuildTable(map);

            //特殊处理，总控需要的一个信息
            if (funcNo == "888888" && CoreCache.Instance().CurrentUserInfo.ContainsKey("sub_cust_id")) {
                // sub_cust_id goes into OtherInfos instead of the table, and only for function
                // code "888888" when the cache holds that key.
                item.OtherInfos["sub_cust_id"] = CoreCache.Instance().CurrentUserInfo["sub_cust_id"];
            }

            // Each message carries exactly one unit.
            unit.Data = item;
            message.MessageUnits.Add(unit);

            //向中间件发送查询数据
            Ralrorio.Comm.ISession session = ConnectionManager.Instance().GetSession(Ralrorio.Base.Util.DicAppName.MIDDLE_SERVER, "", false);
            // With no session, the method returns without sending and without raising an error.
            if (session != null)
            {
                if (session.IsConnected)
                {
                    // The message is written only on the connected path.
                    session.Write(message);
                }
                else
                {
                    // When the session is disconnected, Connect is called but this message is not
                    // written, so that request is not sent by this call.
                    session.Connect();
                }
            }
        }
    }
}
