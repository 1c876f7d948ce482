/*
 * Builds and sends the client's trade-side requests: cash deposit and withdrawal, bank signing,
 * custody plans, equity-custody orders and deliveries, subscription queries, login, and password
 * and profile changes. Most methods fill a fresh Dictionary<string, object> with parameters keyed
 * by ConstLib constants; one forwards a map the caller supplies. Each method then passes that
 * dictionary, an AssignId constant that picks the request kind, and the optional senderId to
 * SendTradeRequest on this partial CoreComm, unless a guard stops it first. The only shared state
 * read here is CoreCache.Instance().CurrentUserInfo, the source of the open-account value. Some
 * methods skip sending when that entry is missing. Others read it with no check, so they expect it
 * to be filled in before they are called. No method returns a value or reports whether a request
 * went out.
 */
using Ralrorio.Base.Core;
using Ralrorio.Base.Info;
using System.Collections.Generic;
using System.Globalization;

namespace Ralrorio.Client.Core
{
    /// <summary>
    /// Client核心通信类
    /// </summary>
    public partial class CoreComm : AbstractComm
    {
        #region 券商
        /// <summary>
        /// 发送资金划转申请请求
        /// </summary>
        /// <param name="bankAccount">参加指路人入金的银行账户.index</param>
        /// <param name="occurBalance">入金金额</param>
        /// <param name="moneyType">币种0-人民币 1-港元 2-美元</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqCashInApply(string bankAccount, string occurBalance, string moneyType, string senderId = "") {
            // The deposit application is sent only when the cached user info already holds an
            // open-account entry. Otherwise the method returns without sending anything and
            // without telling the caller, so a call made before that entry exists is simply
            // dropped.
            if (Core.CoreCache.Instance().CurrentUserInfo.ContainsKey(ConstLib.Key_Client_OpenAccount)) {
                // Amount, currency and bank-account index are forwarded as the caller's strings,
                // with no parsing or range check. The open-account value is copied from the cache
                // and sent under the same key it is stored under in the cache.
                var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_Client_OpenAccount, Core.CoreCache.Instance().CurrentUserInfo[ConstLib.Key_Client_OpenAccount] },
                { ConstLib.Key_Client_CashInOut_BankAccount, bankAccount },
                { ConstLib.Key_Client_CashInOut_MoneyType, moneyType },
                { ConstLib.Key_Client_CashInOut_OccurBalance, occurBalance }
            };
                // The AssignId constant is the only thing that separates this deposit application
                // from the withdrawal application below. The parameter layout is otherwise
                // identical.
                this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_CashInReq, senderId);
            }
        }

        /// <summary>
        /// 发送资金划转申请请求
        /// </summary>
        /// <param name="bankAccount">参加指路人入金的银行账户.index</param>
        /// <param name="occurBalance">入金金额</param>
        /// <param name="moneyType">币种0-人民币 1-港元 2-美元</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqCashOutApply(string bankAccount, string occurBalance, string moneyType, string senderId = "") {
            // This uses the same guard as ReqCashInApply: if the cached user info has no
            // open-account entry, the withdrawal application is silently not sent.
            if (Core.CoreCache.Instance().CurrentUserInfo.ContainsKey(ConstLib.Key_Client_OpenAccount)) {
                var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_Client_OpenAccount, Core.CoreCache.Instance().CurrentUserInfo[ConstLib.Key_Client_OpenAccount] },
                { ConstLib.Key_Client_CashInOut_BankAccount, bankAccount },
                { ConstLib.Key_Client_CashInOut_MoneyType, moneyType },
                { ConstLib.Key_Client_CashInOut_OccurBalance, occurBalance }
            };
                // Only the AssignId differs from ReqCashInApply, so any change to the shared
                // four-key layout has to be made in both methods to keep them consistent.
                this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_CashOutReq, senderId);
            }
        }

        /// <summary>
        /// 撤回资金转账申请
        /// </summary>
        /// <param name="applyId">申请编号</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqCashInOutCancel(string applyId, string senderId = "") {
            // The cancellation carries only the application number. Unlike the two apply methods,
            // it adds no open-account value and has no guard, so it is sent whatever the cache
            // holds, even when applyId is null or empty.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_Client_CashInOut_Applyid, applyId }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_CancelCashInOutReq, senderId);
        }

        /// <summary>
        /// 查询当日资金转账申请
        /// </summary>
        /// <param name="startDate">查询开始日期</param>
        /// <param name="endDate">查询结束日期</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqQueryClientCashInOut(string startDate, string endDate, string senderId = "") {
            // The date strings are forwarded as given, with no format or order check. Because the
            // collection initializer adds every listed key, a null date still goes out as a key
            // with a null value.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_StartDate, startDate },
                { ConstLib.Key_EndDate, endDate }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_QueryCashInOutReq, senderId);
        }

        /// <summary>
        /// 查询历史资金转账申请
        /// </summary>
        /// <param name="startDate">查询开始日期</param>
        /// <param name="endDate">查询结束日期</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqQueryClientHisCashInOut(string startDate, string endDate, string senderId = "") {
            // The parameters have the same shape as the current-day query above. Only the AssignId
            // selects the history variant.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_StartDate, startDate },
                { ConstLib.Key_EndDate, endDate }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_QueryHisCashInOutReq, senderId);
        }

        /// <summary>
        /// 资金查询请求 带协议   仅手机调用
        /// </summary>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqQueryClientBroker(string senderId = "") {
            // The request has no parameters, so the AssignId alone identifies this fund query to
            // the receiving side.
            var requestParamDic = new Dictionary<string, object> {

            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_QueryBroker, senderId);
        }


        /// <summary>
        /// 修改密码1.4.11
        /// </summary>
        /// <param name="oldPwd"></param>
        /// <param name="newPwd"></param>
        /// <param name="newPwdAgain"></param>
        /// <param name="action"></param>
        /// <param name="senderId"></param>
        public void ReqClientModifyPwd(string oldPwd, string newPwd, string newPwdAgain, string action, string senderId = "") {
            // action goes under the type-flag key next to the three password strings. This method
            // does not compare the confirmation with the new password, so any such check is left
            // to whatever handles the request.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_Client_OldPassword, oldPwd },
                { ConstLib.Key_Client_NewPassword, newPwd },
                { ConstLib.Key_Client_NewPassword_Again, newPwdAgain },
                { ConstLib.Key_Client_ModifunPwd_TypeFlag, action }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_ModifyPwd, senderId);
        }

        /// <summary>
        /// 手机入金
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="pwd"></param>
        /// <param name="smsToken"></param>
        /// <param name="smsVerifyCode"></param>
        /// <param name="senderId"></param>
        public void ReqClientCashIn(string amount, string pwd, string smsToken = "", string smsVerifyCode = "", string senderId = "") {
            // The open-account value is read from the cache with no ContainsKey guard, unlike
            // ReqCashInApply, so call this only after that entry exists. The value is stored in
            // the request under Key_OpenAccount, not Key_Client_OpenAccount.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_OpenAccount, Core.CoreCache.Instance().CurrentUserInfo[ConstLib.Key_Client_OpenAccount] },
                { ConstLib.Key_Client_OccurBalance, amount },
                { ConstLib.Key_Client_Password, pwd },
                { ConstLib.Key_Client_SmsToken, smsToken },
                { ConstLib.Key_Client_SmsVerifyCode, smsVerifyCode }
            };
            // The SMS token and code default to empty strings and are always included. An unused
            // field therefore goes out as an empty value rather than being left out.
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_SimpleCashIn, senderId);
        }

        /// <summary>
        /// 手机出金
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="pwd"></param>
        /// <param name="needPasswd"></param>
        /// <param name="smsToken"></param>
        /// <param name="smsVerifyCode"></param>
        /// <param name="senderId"></param>
        public void ReqClientCashOut(string amount, string pwd, string needPasswd = "", string smsToken = "", string smsVerifyCode = "", string senderId = "") {
            // As in ReqClientCashIn, the open-account value is read unguarded and sent under
            // Key_OpenAccount. needPasswd is one more optional field that goes out as an empty
            // string when the caller does not supply it.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_OpenAccount, Core.CoreCache.Instance().CurrentUserInfo[ConstLib.Key_Client_OpenAccount] },
                { ConstLib.Key_Client_OccurBalance, amount },
                { ConstLib.Key_Client_Password, pwd },
                { ConstLib.Key_Client_NeedPasswd, needPasswd },
                { ConstLib.Key_Client_SmsToken, smsToken },
                { ConstLib.Key_Client_SmsVerifyCode, smsVerifyCode }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_SimpleCashOut, senderId);
        }

        /// <summary>
        /// 银行签约
        /// </summary>
        /// <param name="bankCode"></param>
        /// <param name="signFlag"></param>
        /// <param name="senderId"></param>
        public void ReqClientBankSignInfo(string bankCode, string signFlag, string senderId = "") {
            // The dictionary starts empty and is filled by indexer assignment so that each field
            // can be left out on its own.
            var requestParamDic = new Dictionary<string, object>();
            // Only a null bankCode leaves out the bank key; an empty string is still sent. For
            // example, (null, "1") produces a one-entry request that carries only the sign flag.
            if (bankCode != null) {
                requestParamDic[ConstLib.Key_BankId] = bankCode;
            }

            if (signFlag != null) {
                requestParamDic[ConstLib.Key_Client_SignFlag] = signFlag;
            }
            // When both arguments are null, the request is sent with no parameters at all.
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_BankSignQuery, senderId);
        }

        /// <summary>
        /// 资金存取查询支持手机查询与客户端查询
        /// </summary>
        /// <param name="transType"></param>
        /// <param name="senderId"></param>
        public void ReqClientCashInOutQuery(string transType, string senderId = "") {
            // Only null leaves out the transaction type. An empty string is sent as a key with an
            // empty value, so callers wanting no filter must pass null.
            var requestParamDic = new Dictionary<string, object>();
            if (transType != null) {
                requestParamDic[ConstLib.Key_Client_TransType] = transType;
            }
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_CashInOutQuery, senderId);
        }

        /// <summary>
        /// 客户端实时查询资金存取记录   支持手机
        /// </summary>
        /// <param name="transType"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="senderId"></param>
        public void ReqClientCashInOutHisQuery(string transType, string startDate, string endDate, string senderId = "") {
            var requestParamDic = new Dictionary<string, object>();
            // transType is optional here, as in ReqClientCashInOutQuery, but the two date keys
            // below are not.
            if (transType != null) {
                requestParamDic[ConstLib.Key_Client_TransType] = transType;
            }
            // The date keys are always set, even for null arguments, because indexer assignment
            // stores a null value instead of skipping the key. Only transType can be missing from
            // this request.
            requestParamDic[ConstLib.Key_StartDate] = startDate;
            requestParamDic[ConstLib.Key_EndDate] = endDate;
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_CashInOutHisQuery, senderId);
        }
        #endregion

        #region 托管计划
        /// <summary>
        /// 托管计划查询请求
        /// </summary>
        /// <param name="stockCode"></param>
        /// <param name="planName"></param>
        /// <param name="planCode"></param>
        /// <param name="senderId"></param>
        public void ReqTrusteeshipPlanQuery(string stockCode = null, string planName = null, string planCode = null, string senderId = "") {
            // Each filter is added only when it is not null, so calling with no arguments sends an
            // empty request. For example, ReqTrusteeshipPlanQuery(planCode: "P1") sends just the
            // plan-code key.
            var requestParamDic = new Dictionary<string, object>();
            if (stockCode != null) {
                requestParamDic[ConstLib.Key_StockCode] = stockCode;
            }
            if (planName != null) {
                requestParamDic[ConstLib.Key_PlanName] = planName;
            }

            if (planCode != null) {
                requestParamDic[ConstLib.Key_PlanCode] = planCode;
            }

            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_TrusteeshipPlanQuery, senderId);
        }

        /// <summary>
        /// 申请托管股票
        /// </summary>
        /// <param name="stockCode"> 股票编码</param>
        /// <param name="applyAmount"> 申请托管数量</param>
        /// <param name="senderId"> 发送这 ID 一般留空</param>
        public void ReqTrusteeshipSubmit(string stockCode, string applyAmount, string senderId = "") {
            var requestParamDic = new Dictionary<string, object>();
            // The stock code and apply amount are set without checks, so null or empty values are
            // sent as they are.
            requestParamDic[ConstLib.Key_StockCode] = stockCode;
            // The open-account entry is read from the cache with no presence check, so the cached
            // user info must contain it before this call. The value is sent under the
            // credit-account key, not under an open-account key.
            requestParamDic[ConstLib.Key_CreditAccount] = Core.CoreCache.Instance().CurrentUserInfo[ConstLib.Key_Client_OpenAccount];//客户端子账户自动发给券商
            requestParamDic[ConstLib.Key_ApplyAmount] = applyAmount;
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_TrusteeshipSubmit, senderId);
        }

        /// <summary>
        /// 撤托管申请
        /// </summary>
        /// <param name="id"> 申请编号</param>
        /// <param name="senderId"> 发送这 ID 一般留空</param>
        public void ReqTrusteeshipCancel(string id, string senderId = "") {
            var requestParamDic = new Dictionary<string, object>();
            // The id goes under the generic Key_Id key with no other fields, and no open-account
            // value is added.
            requestParamDic[ConstLib.Key_Id] = id;
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_TrusteeshipCancel, senderId);
        }
        #endregion

        #region 股权托管
        /// <summary>
        /// 发送买入下单请求
        /// </summary>
        /// <param name="stockCode">股票代码</param>
        /// <param name="entrustPrice">委托价格</param>
        /// <param name="entrustAmount">委托数量</param>
        /// <param name="entrustBs">买卖方向 1：买入 2：卖出</param>
        /// <param name="entrustProp">委托类型 一般委托：0</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqSpOrderInsert(string stockCode, double entrustPrice, int entrustAmount, string entrustBs,
            string entrustProp = "0", string senderId = "") {
            // The order is sent only when the cached user info has an open-account entry.
            // Otherwise the call does nothing.
            if (Core.CoreCache.Instance().CurrentUserInfo.ContainsKey(ConstLib.Key_Client_OpenAccount)) {
                // Price and amount are formatted with the invariant culture, so 12.5 becomes
                // "12.5" even where the local culture writes "12,5", and 100 becomes "100". The
                // broker trust type is fixed to the Wl value rather than taken as a parameter, and
                // entrustProp defaults to "0".
                var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_Client_OpenAccount, Core.CoreCache.Instance().CurrentUserInfo[ConstLib.Key_Client_OpenAccount] },
                { ConstLib.Key_BrokerTrustType, ConstLib.Value_BrokerTrustType_Wl },
                { ConstLib.Key_StockCode, stockCode },
                { ConstLib.Key_EntrustPrice, entrustPrice.ToString(CultureInfo.InvariantCulture) },
                { ConstLib.Key_EntrustAmount, entrustAmount.ToString(CultureInfo.InvariantCulture) },
                { ConstLib.Key_EntrustBs, entrustBs },
                { ConstLib.Key_EntrustProp, entrustProp }
            };
                // Buy and sell orders share this AssignId; entrustBs carries the direction as the
                // caller's string.
                this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlTrad, senderId);
            }
        }

        /// <summary>
        /// 发送托管仓单查询请求
        /// </summary>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqQueryDelivery(string senderId = "") {
            // The delivery query has no parameters; the AssignId alone selects it.
            var requestParamDic = new Dictionary<string, object>();
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlQueryDelivery, senderId);
        }

        /// <summary>
        /// 发送历史仓单查询请求
        /// </summary>
        /// <param name="startDate">持仓日期开始</param>
        /// <param name="endDate">持仓日期结束</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqSpQueryHisDelivery(string startDate, string endDate, string senderId = "") {
            // The holding-date range is forwarded unchecked, in the same shape as the other
            // date-range queries in this file.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_StartDate, startDate},
                { ConstLib.Key_EndDate, endDate }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlQueryHisDelivery, senderId);
        }

        /// <summary>
        /// 开户查询
        /// </summary>
        /// <param name="senderId">发送者ID</param>
        public void ReqSpOpenSearch(string senderId = "") {
            // The open-account query sends an empty parameter set.
            var requestParamDic = new Dictionary<string, object> {
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlOpenSearch, senderId);
        }

        /// <summary>
        /// 按品种持仓情况查询
        /// </summary>
        /// <param name="stockCode">股票代码,可为空</param>
        /// <param name="productCode">品种代码,可为空</param>
        /// <param name="productName">品种名称,可为空</param>
        /// <param name="positionStr">用于上翻请求 传入datacontext的PositionStr</param>
        /// <param name="limit">长度</param>
        /// <param name="senderId">发送者ID</param>
        public void ReqSpQueryPositionSingleProduct(string positionStr, int limit,
            string stockCode = "", string productCode = "", string productName = "", string senderId = "") {
            // The dictionary starts empty so that each filter can be added only when it is
            // present.
            var requestParamDic = new Dictionary<string, object>();
            // positionStr is tested only for null, so an empty string is still sent. The three
            // filters below use IsNullOrEmpty, so an empty filter is left out. For example, (null,
            // 20) with all defaults sends only the limit and the trust type.
            if (positionStr != null) {
                requestParamDic[ConstLib.Key_PositionStr] = positionStr;
            }

            if (!string.IsNullOrEmpty(stockCode)) {
                requestParamDic[ConstLib.Key_StockCode] = stockCode;
            }
            if (!string.IsNullOrEmpty(productCode)) {
                requestParamDic[ConstLib.Key_ProductCode] = productCode;
            }
            if (!string.IsNullOrEmpty(productName)) {
                requestParamDic[ConstLib.Key_ProductName] = productName;
            }
            // The limit is always sent as an invariant-culture string, e.g. 50 becomes "50". There
            // is no bounds check, so 0 or -5 go out as "0" or "-5".
            requestParamDic[ConstLib.Key_Limit] = limit.ToString(CultureInfo.InvariantCulture);
            // The Wl trust type is added on every call, whichever filters were supplied.
            requestParamDic[ConstLib.Key_BrokerTrustType] = ConstLib.Value_BrokerTrustType_Wl;
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlQueryPositionSingleProduct, senderId);

        }


        /// <summary>
        /// 发送实物交收申请
        /// </summary>
        /// <param name="stockCode">股票代码</param>
        /// <param name="productCode">合约代码 交收时，不可为空</param>
        /// <param name="address">交收地址</param>
        /// <param name="postCode">邮政编码</param>
        /// <param name="contact">收货人</param>
        /// <param name="telephone">联系电话</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqSpDeliveryApply(string stockCode = "", string productCode = "", string address = "", string postCode = "", string contact = "",
            string telephone = "", string senderId = "") {
            // Every field is included whether or not the caller supplied it. Omitted arguments go
            // out as empty strings, and this method validates none of them, including the product
            // code.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_BrokerTrustType,  ConstLib.Value_BrokerTrustType_Wl},
                { ConstLib.Key_StockCode, stockCode },
                { ConstLib.Key_ProductCode, productCode },
                { ConstLib.Key_Address, address },
                { ConstLib.Key_PostCode, postCode },
                { ConstLib.Key_Contact, contact },
                { ConstLib.Key_Telephone, telephone }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlDeliveryApply, senderId);
        }


        /// <summary>
        /// 发送实物申请取消
        /// </summary>
        /// <param name="stockCode">股票代码</param>
        /// <param name="productCode">合约代码 交收时，不可为空</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqSpCancelDeliveryApply(string stockCode = "", string productCode = "", string senderId = "") {
            // Like the delivery application, all three keys are always present and default to
            // empty strings.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_BrokerTrustType,  ConstLib.Value_BrokerTrustType_Wl},
                { ConstLib.Key_StockCode, stockCode },
                { ConstLib.Key_ProductCode, productCode }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlCancelDeliveryApply, senderId);
        }

        /// <summary>
        /// 发送交收查询请求
        /// </summary>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqSpQueryDeliveryApply(string senderId = "") {
            // The only parameter is the fixed Wl trust type, so this query cannot be narrowed by
            // stock or product.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_BrokerTrustType,  ConstLib.Value_BrokerTrustType_Wl }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlQueryDeliveryApply, senderId);
        }


        /// <summary>
        /// 网络申请/STO申请
        /// </summary>
        /// <param name="stockCode">证券代码</param>
        /// <param name="stockPrice">申购价格</param>
        /// <param name="applyAmount">申购数量</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqSubscribe(string stockCode = "", string stockPrice = "", string applyAmount = "", string senderId = "") {
            // All three values are caller strings that default to empty. Price and amount are not
            // formatted or parsed here, unlike ReqSpOrderInsert.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_StockCode, stockCode },
                { ConstLib.Key_StockPrice, stockPrice },
                { ConstLib.Key_ApplyAmount, applyAmount }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlSubscribe, senderId);
        }

        /// <summary>
        /// 网络申请查询/STO申请查询
        /// </summary>
        /// <param name="stockCode">证券代码</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqQuerySubscribe(string stockCode = "", string senderId = "") {
            // The stock code key is always included. Omitting the argument sends an empty string
            // rather than leaving the key out.
            var requestParamDic = new Dictionary<string, object>
            {
                {ConstLib.Key_StockCode, stockCode }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlQuerySubscribe, senderId);
        }

        /// <summary>
        /// 申购签号查询
        /// </summary>
        /// <param name="stockCode">证券代码</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqQuerySubscribeInfo(string stockCode = "", string senderId = "") {
            // This has the same single-key shape as ReqQuerySubscribe and differs only in
            // AssignId, so an empty stockCode still sends the key.
            var requestParamDic = new Dictionary<string, object>
            {
                {ConstLib.Key_StockCode, stockCode }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.Assignid_Client_WlQuerySubscribeInfo, senderId);
        }

        /// <summary>
        /// 中签统计查询
        /// </summary>
        /// <param name="stockCode">证券代码</param>
        /// <param name="senderId">发送者ID 一般留空</param>
        public void ReqQuerySubscribeDistribution(string stockCode = "", string senderId = "") {
            // Same single stock-code key as the other subscription queries. Only the AssignId
            // marks this as the distribution statistics query.
            var requestParamDic = new Dictionary<string, object>
            {
                {ConstLib.Key_StockCode, stockCode }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.Assignid_Client_WlQuerySubscribeDistribution, senderId);
        }

        /// <summary>
        /// 中签查询 scenes=QuerySubscribeSuccess
        /// </summary>
        /// <param name="stockCode">查询的股票代码</param>
        /// <param name="senderId"></param>
        public void ReqQuerySubscribeSuccess(string stockCode = "", string senderId = "") {
            // The stock code is always present and empty when omitted. The AssignId selects the
            // success query.
            var requestParamDic = new Dictionary<string, object>
            {
                {ConstLib.Key_StockCode, stockCode }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.Assignid_Client_WlQuerySubscribeSuccess, senderId);
        }

        /// <summary>
        /// 摇奖详情查询。只能查询12月17日前的摇奖信息 scenes=QueryLotteryDetail
        /// </summary>
        /// <param name="stockCode">查询的股票代码</param>
        /// <param name="senderId"></param>
        public void ReqQueryLotteryDetail(string stockCode = "", string senderId = "") {
            // Same stock-code-only layout. This method does no date handling; the request carries
            // only the code.
            var requestParamDic = new Dictionary<string, object>
            {
                {ConstLib.Key_StockCode, stockCode }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.Assignid_Client_WlQueryLotteryDetail, senderId);
        }

        /// <summary>
        /// 客户端：查询交易回合代码信息
        /// 加载一次
        /// </summary>
        /// <param name="senderId"></param>
        public void ReqQueryTradeCodeInfo(string senderId = "") {
            // The request is sent with no parameters. The method itself places no limit on how
            // often it can be called.
            var requestParamDic = new Dictionary<string, object>
            {

            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_WlTradeCodeInfo, senderId);
        }
        #endregion

        #region 客户端登录
        /// <summary>
        /// 用户登录，使用新协议的都用这个，支持手机与大众。
        /// </summary>
        /// <param name="account">账号，可以为手机号，客户端号，入金号</param>
        /// <param name="password">登录密码</param>
        /// <param name="senderId">一般留空</param>
        public void ReqClientLogin(string account, string password, string senderId = "") {
            // Login reads nothing from CurrentUserInfo, so it can be called before any
            // open-account entry exists. Only the password and account strings are sent.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_Client_Password, password },
                { ConstLib.Key_Account, account }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_Login, senderId);
        }

        /// <summary>
        /// 客户端：修改客户端信息  手机登录调用
        /// </summary>
        /// <param name="map"></param>
        /// <param name="senderId"></param>
        public void ReqModifyClientInfo(Dictionary<string, object> map, string senderId = "") {
            // A null map is replaced with an empty dictionary so that a request is still sent.
            if (map == null) {
                map = new Dictionary<string, object>();
            }
            // A non-null map is passed on as the same instance, with no copying, filtering or
            // added keys, so the request carries exactly the caller's entries.
            this.SendTradeRequest(map, ConstLib.AssignId_Client_ModifyClientInfo, senderId);
        }

        /// <summary>
        /// 修改密码1.4.11
        /// </summary>
        /// <param name="oldPassword"></param>
        /// <param name="newPassword"></param>
        /// <param name="newAgainPassword"></param>
        /// <param name="senderId"></param>
        public void ReqModifyPassword(string oldPassword, string newPassword, string newAgainPassword, string senderId = "") {
            // This sends the same three password keys as ReqClientModifyPwd but without the type
            // flag, under a different AssignId.
            var requestParamDic = new Dictionary<string, object> {
                { ConstLib.Key_Client_OldPassword, oldPassword },
                { ConstLib.Key_Client_NewPassword, newPassword },
                { ConstLib.Key_Client_NewPassword_Again, newAgainPassword }
            };
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_ModifyPassword, senderId);
        }

        /// <summary>
        /// 客户端资金查询请求 带协议
        /// </summary>
        /// <param name="senderId"></param>
        public void ReqQueryMainBank(string senderId = "") {
            // The main-bank fund query is sent with an empty parameter set.
            var requestParamDic = new Dictionary<string, object>();
            this.SendTradeRequest(requestParamDic, ConstLib.AssignId_Client_QueryMainBank, senderId);
        }
        #endregion
    }
}
