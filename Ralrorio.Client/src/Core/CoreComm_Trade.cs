/*
 * Builds request payloads for trade-side operations and hands each one to SendTradeRequest
 * together with a TradeProtocol code and the caller's senderId. The covered operations are
 * trusteeship letters, listing of original shares, product top-ups, pick-up, odd-lot buying,
 * account checking, goods subscription and SMS codes. Each method fills a fresh string-keyed
 * dictionary, mostly with "TABLE.FIELD" keys, and no method depends on another having run first.
 * The only shared state read here is the cached current-user info, which supplies the customer
 * number. Optional filters are handled in three ways: some are dropped when null, some when empty,
 * and some are always sent.
 */
using Ralrorio.Base.Core;
using System.Collections.Generic;
using System.Globalization;
using PureDictionary = System.Collections.Generic.Dictionary<string, object>;

namespace Ralrorio.Client.Core
{
    //公共类
    public partial class CoreComm : AbstractComm
    {
        //PublicClass ========================================
        //受托函提交
        public void ReqTrusteeshipSubmit(string stockCode, string applyAmount, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            eventArgv["STOCK_CAP_INFO.STOCK_CODE"] = stockCode;
            // The customer number comes from the cached current-user info at the time of the call
            // rather than from a parameter, so the request always targets whoever is cached as the
            // current user.
            eventArgv["CAP_ACCT_INFO.CUST_NO"] = CoreCache.Instance().CurrentUserInfo["CUST_NO"];
            eventArgv["TRUSTEESHIP_INFO.APPLY_AMT"] = applyAmount;
            // Every public method in this class part ends this way: the payload, a protocol code
            // that selects the operation, and the senderId passed through unchanged, which is an
            // empty string by default.
            SendTradeRequest(eventArgv, TradeProtocol.TRUSTEESHIP_SUBMIT, senderId);
        }

        //受托函撤销
        public void ReqTrusteeshipCancel(string id, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // Only the record id is sent; unlike the submit request, no customer number or stock
            // code is attached.
            eventArgv["TRUSTEESHIP_INFO.ID"] = id;
            SendTradeRequest(eventArgv, TradeProtocol.TRUSTEESHIP_CANCEL, senderId);
        }

        //受托申请查询 code为空则查询全部
        public void ReqTrusteeshipApplicationQuery(string stockCode = null, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // Only null drops the filter. An empty string is still sent as a stock code value, so
            // pass null to query all codes.
            if (stockCode != null) eventArgv["STOCK_CAP_INFO.STOCK_CODE"] = stockCode;
            eventArgv["CAP_ACCT_INFO.CUST_NO"] = CoreCache.Instance().CurrentUserInfo["CUST_NO"];
            SendTradeRequest(eventArgv, TradeProtocol.TRUSTEESHIP_APPLICATIONQUERY, senderId);
        }

        //当日结转
        public void ReqTodaySettle(string moneyType = "0", string senderId = "")
        {
            // The money type defaults to "0" and is always sent, even when the caller passes
            // nothing.
            var eventArgv = new PureDictionary()
            {
                {"MONEY_TYPE",moneyType }
            };
            SendTradeRequest(eventArgv, TradeProtocol.TODAY_SETTLE, senderId);
        }

        //当日资金流水
        public void ReqTodayFundSerial(string moneyType = "0", string senderId = "")
        {
            var eventArgv = new PureDictionary()
            {
                {"MONEY_TYPE",moneyType }
            };
            SendTradeRequest(eventArgv, TradeProtocol.TODAY_FUND_SERIAL, senderId);
        }

        //当日持仓流水
        public void ReqTodayPositionSerial(string senderId = "")
        {
            // The request carries no fields, so the protocol code alone selects what is returned.
            var eventArgv = new PureDictionary()
            {
            };
            SendTradeRequest(eventArgv, TradeProtocol.TODAY_POSITION_SERIAL, senderId);
        }

        //原有份额挂牌申请-获取挂牌申请信息 code为空则查询全部
        public void ReqOriginalSaleRegistInfoQuery(string stockCode = null, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // The same null-only rule as the trusteeship query applies: null means all codes,
            // while "" is sent as a value.
            if (stockCode != null) eventArgv["STOCK_CAP_INFO.STOCK_CODE"] = stockCode;
            SendTradeRequest(eventArgv, TradeProtocol.ORIGINAL_SALE_REGIST_INFO_QUERY, senderId);
        }

        //原有份额挂牌申请
        public void ReqOriginalSaleSubmit(string stockCode, string applyAmount, string applyBalance, string applyFee, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // Amount, balance and fee travel as the caller's strings with no parsing or formatting
            // here, so their format is the caller's responsibility.
            eventArgv["STOCK_CAP_INFO.STOCK_CODE"] = stockCode;
            eventArgv["ORIGINAL_SALE_APPLY.APPLY_AMT"] = applyAmount;
            eventArgv["ORIGINAL_SALE_APPLY.APPLY_BAL"] = applyBalance;
            eventArgv["ORIGINAL_SALE_APPLY.APPLY_FEE"] = applyFee;
            SendTradeRequest(eventArgv, TradeProtocol.ORIGINAL_SALE_SUBMIT, senderId);
        }

        //原有份额挂牌撤销
        public void ReqOriginalSaleCancel(string id, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            eventArgv["ORIGINAL_SALE_APPLY.ID"] = id;
            SendTradeRequest(eventArgv, TradeProtocol.ORIGINAL_SALE_CANCEL, senderId);
        }

        //原有份额挂牌查询 code为空则查询全部
        public void ReqOriginalSaleInfoQuery(string stockCode = null, string applyStatus = null, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // The two filters are independent. For example, stockCode null with an applyStatus set
            // produces a payload holding only the APPLY_STATUS key.
            if (stockCode != null) eventArgv["STOCK_CAP_INFO.STOCK_CODE"] = stockCode;
            if (applyStatus != null) eventArgv["ORIGINAL_SALE_APPLY.APPLY_STATUS"] = applyStatus;
            SendTradeRequest(eventArgv, TradeProtocol.ORIGINAL_SALE_INFO_QUERY, senderId);
        }

        //原有份额摘牌
        public void ReqOriginalSalePay(string id, string stockCode, string actualAmount, string actualBalance, string actualFee, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // Delisting reports what was actually paid under ACTUAL_* keys, alongside the listing
            // id. The submit request instead uses APPLY_* keys.
            eventArgv["ORIGINAL_SALE_APPLY.ID"] = id;
            eventArgv["STOCK_CAP_INFO.STOCK_CODE"] = stockCode;
            eventArgv["ORIGINAL_SALE_APPLY.ACTUAL_AMT"] = actualAmount;
            eventArgv["ORIGINAL_SALE_APPLY.ACTUAL_BAL"] = actualBalance;
            eventArgv["ORIGINAL_SALE_APPLY.ACTUAL_FEE"] = actualFee;
            SendTradeRequest(eventArgv, TradeProtocol.ORIGINAL_SALE_PAY, senderId);
        }

        //产品充值申请-获取充值申请信息 code为空则查询全部
        public void ReqProductAddRegistInfoQuery(string stockCode = null, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // This follows the same null-only filter rule as the other code-optional queries in
            // this class part.
            if (stockCode != null) eventArgv["STOCK_CAP_INFO.STOCK_CODE"] = stockCode;
            SendTradeRequest(eventArgv, TradeProtocol.PRODUCT_ADD_REGIST_INFO_QUERY, senderId);
        }

        //产品充值明细查询
        public void ReqProductAddDetailQuery(string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // No filters are sent; the query covers whatever the protocol returns for the session.
            SendTradeRequest(eventArgv, TradeProtocol.PRODUCT_ADD_DETAIL_QUERY, senderId);
        }

        //产品专属充值
        public void ReqProductAddPay(string offerId, string detailId, string stockCode, string applyBalance, string applyFee, string applyAmount, string senderId = "")
        {
            // The fields come from three tables: the offer id, the detail id, and the apply
            // amounts under OFFER_INFO_APPLY. All six are always present, whatever their values.
            var eventArgv = new PureDictionary()
            {
                {"OFFER_INFO.ID",offerId },
                {"CS_DTL_INFO.ID",detailId },
                {"STOCK_CAP_INFO.STOCK_CODE",stockCode },
                {"OFFER_INFO_APPLY.APPLY_BAL",applyBalance },
                {"OFFER_INFO_APPLY.APPLY_FEE",applyFee },
                {"OFFER_INFO_APPLY.APPLY_AMT",applyAmount },
            };
            SendTradeRequest(eventArgv, TradeProtocol.PRODUCT_ADD_DIRECTLY_PAY, senderId);
        }

        //密码重置
        public void ReqResetPwd(PureDictionary map, string senderId = "")
        {
            // No keys are added here. The caller's dictionary is passed on as is, so the caller
            // supplies every field of the reset request.
            SendTradeRequest(map, TradeProtocol.RESET_PWD, senderId);
        }

        //短信验证码发送
        public void ReqSendSms(string bizType, string mobile, string clientIp, string codeLength = "",
            string codeExpiry = "", string senderId = "")
        {
            // The three required fields are always sent, and the two optional ones follow. Add
            // would throw on a repeated key, but the keys used here are all distinct.
            var eventArgv = new PureDictionary() { { "SMS_MSG_BIZ_TYPE.BUSI_TYPE", bizType },
                {"CUST_INFO.MOBILE", mobile },
                {"CLIENT_IP", clientIp } };
            // An empty or null length or expiry is left out entirely instead of being sent as an
            // empty value.
            if (!string.IsNullOrEmpty(codeLength)) eventArgv.Add("CODE_LENGTH", codeLength);
            if (!string.IsNullOrEmpty(codeExpiry)) eventArgv.Add("CODE_EXPIRY", codeExpiry);
            SendTradeRequest(eventArgv, TradeProtocol.SMS_SENDSMS, senderId);
        }
        //持仓详情表
        public void ReqPositionDetail(string senderId = "")
        {
            var eventArgv = new PureDictionary();
            SendTradeRequest(eventArgv, TradeProtocol.POSITION_DETAIL, senderId);
        }
        //提货申请
        public void ReqPickUpApply(string stockCode = "", string takeWay = "", string takeAmount = "",
            string csDtlId = "", string address = "", string postCode = "", string contact = "",
           string telephone = "", string remark = "", string senderId = "")
        {
            // Every field is sent even when it is left at its "" default, so an omitted argument
            // reaches the server as an empty string rather than a missing key.
            var eventArgv = new PureDictionary() { { "STOCK_CAP_INFO.STOCK_CODE", stockCode }
            , { "CS_TAKE_APPLY.TAKE_WAY", takeWay }
            , { "CS_TAKE_APPLY.TAKE_AMT", takeAmount }
            , { "CUST_TAKE_APPLY.CS_DTL_ID", csDtlId }
            , { "CUST_TAKE_APPLY.CONTACT", contact }
            , { "CUST_TAKE_APPLY.ADDRESS", address }
            , { "CUST_TAKE_APPLY.POST_CODE", postCode }
            , { "POST_INFO.TELEPHONE", telephone }
                ,{"ORIGINAL_SALE_APPLY.REMARK",remark }};
            SendTradeRequest(eventArgv, TradeProtocol.SPE_CUST_TAKE_NOSTANDARD, senderId);
        }
        //提货批量申请
        public void ReqPickUpBatchApply(string stockCode = "", string takeWay = "", string takeAmount = "",
            string address = "", string postCode = "", string contact = "",
           string telephone = "", string remark = "", string senderId = "")
        {
            // This has the same layout as the single apply, minus the CUST_TAKE_APPLY.CS_DTL_ID
            // detail key, and it uses the batch protocol.
            var eventArgv = new PureDictionary() { { "STOCK_CAP_INFO.STOCK_CODE", stockCode }
            , { "CS_TAKE_APPLY.TAKE_WAY", takeWay }
            , { "CS_TAKE_APPLY.TAKE_AMT", takeAmount }
            , { "CUST_TAKE_APPLY.CONTACT", contact }
            , { "CUST_TAKE_APPLY.ADDRESS", address }
            , { "CUST_TAKE_APPLY.POST_CODE", postCode }
            , { "POST_INFO.TELEPHONE", telephone }
                ,{"ORIGINAL_SALE_APPLY.REMARK",remark }};
            SendTradeRequest(eventArgv, TradeProtocol.SPE_CUST_TAKE_BATCH_NOSTANDARD, senderId);
        }
        //提货申请查询
        public void ReqPickUpApplyQuery(string stockCode = "", string senderId = "")
        {
            // The stock code key is always present; with the default it is sent as "".
            var eventArgv = new PureDictionary() { { "STOCK_CAP_INFO.STOCK_CODE", stockCode }
            };
            SendTradeRequest(eventArgv, TradeProtocol.SPE_QUERY_TAKE_APPLY_NOSTANDARD, senderId);
        }
        //提货申请撤销
        public void ReqPickUpApplyCancel(string takeApplyId = "", string senderId = "")
        {
            // Only the apply id is sent, under a plain key with no table prefix.
            var eventArgv = new PureDictionary() { { "TAKE_APPLY_ID", takeApplyId }
            };
            SendTradeRequest(eventArgv, TradeProtocol.SPE_CANCEL_TAKE_APPLY_NOSTANDARD, senderId);
        }
        //零股买入-零股份额可用查询
        public void ReqRationQuery(string stockCode = null, string senderId = "")
        {
            // Unlike the other code-optional queries, this one always includes the key. With the
            // default of null, the dictionary holds the key with a null value.
            var eventArgv = new PureDictionary() { { "STOCK_CAP_INFO.STOCK_CODE", stockCode }
            };
            SendTradeRequest(eventArgv, TradeProtocol.RATION_QUERY, senderId);
        }
        //零股买入-零股份额买入
        public void ReqRationBuy(string tgtslNo, string buyAmount, string senderId = "")
        {
            // The target number is sent under RATION_BUY.TGT_NO and the quantity under
            // RATION_BUY.TGT_AMT.
            var eventArgv = new PureDictionary() { { "RATION_BUY.TGT_NO", tgtslNo }
                ,{"RATION_BUY.TGT_AMT",buyAmount }};
            SendTradeRequest(eventArgv, TradeProtocol.RATION_BUY, senderId);
        }
        //当日对账 
        public void ReqCurAccountChecking(string senderId = "")
        {
            // There are no parameters; the protocol code alone identifies the current-day check.
            var eventArgv = new PureDictionary();
            SendTradeRequest(eventArgv, TradeProtocol.CUR_ACCOUNT_CHECKING, senderId);
        }

        //历史对账
        public void ReqHisAccountChecking(string hisDateBegin, string hisDateEnd, string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // Both bounds are sent as the caller's strings with no date parsing or validation in
            // this method.
            eventArgv["HIS_DATE_BEGIN"] = hisDateBegin;
            eventArgv["HIS_DATE_END"] = hisDateEnd;
            SendTradeRequest(eventArgv, TradeProtocol.HIS_ACCOUNT_CHECKING, senderId);
        }

        //商品查询
        public void ReqQueryGoodsInfoNoStandard(string positionStr, int limit, string stockCode = "", string productCode = "", string productName = "", string senderId = "")
        {
            var eventArgv = new PureDictionary();
            // The paging cursor is dropped only when it is null, so "" is still sent. The three
            // filters below are dropped when they are null or empty.
            if (positionStr != null) eventArgv["position_str"] = positionStr;
            if (!string.IsNullOrEmpty(stockCode)) eventArgv["STOCK_CAP_INFO.STOCK_CODE"] = stockCode;
            if (!string.IsNullOrEmpty(productCode)) eventArgv["STOCK_PRODUCT_INFO.PRODUCT_CODE"] = productCode;
            if (!string.IsNullOrEmpty(productName)) eventArgv["STOCK_PRODUCT_INFO.TITLE"] = productName;
            // Invariant culture keeps the number free of the user's locale; a limit of 20 is sent
            // as "20".
            eventArgv["limit"] = limit.ToString(CultureInfo.InvariantCulture);
            eventArgv["requestQuery"] = "99";//查询下条标识，需要传1， 这栏传99，1永久退市，非交易时间展示C2退市，加上1会使C2退市永久看不到
            SendTradeRequest(eventArgv, TradeProtocol.QUERY_GOODS_INFO_NOSTANDARD, senderId);
        }
        //商品申购
        public void ReqDeliveryNoStandard(string stockCode, string productCode, string goodsNum, string address, string postCode
            , string contact, string telephone, string senderId = "")
        {
            // One key is chosen at run time. With productCode "P1" the entry is
            // STOCK_PRODUCT_INFO.PRODUCT_CODE = "P1" and goodsNum is ignored. With productCode ""
            // and goodsNum "3" the entry is GOODS_NUM = "3" instead.
            var eventArgv = new PureDictionary() {
                  {"requestQuery","99"}  //查询下条标识，需要传1， 这栏传99
                , {"STOCK_CAP_INFO.STOCK_CODE",stockCode }
                //当product_code有值时，货物数量送规格数量应用
                , { !string.IsNullOrEmpty(productCode)? "STOCK_PRODUCT_INFO.PRODUCT_CODE":"GOODS_NUM", !string.IsNullOrEmpty(productCode)?productCode: goodsNum}
                , { "CS_CONSIGN_INFO.ADDRESS", address }
                , { "CS_CONSIGN_INFO.POST_CODE", postCode }
                , { "CS_CONSIGN_INFO.CONTACT", contact }
                , { "POST_INFO.TELEPHONE", telephone }  } ;
            SendTradeRequest(eventArgv, TradeProtocol.DELIVERY_NO_STANDARD, senderId);
        }

        //商品申购查询
        public void ReqQueryDeliveryNoStandard(string senderId = "")
        {
            // Only the fixed requestQuery flag is sent, with no filters.
            var eventArgv = new PureDictionary() {
                  {"requestQuery","99"}  //查询下条标识，需要传1， 这栏传99
                  };
            SendTradeRequest(eventArgv, TradeProtocol.QUERY_DELIVERY_NO_STANDARD, senderId);
        }

        //商品取消申购
        public void ReqSpCancelDeliveryApplyNoStandard(string stockCode = "", string productCode = "", string senderId = "")
        {
            // This overload identifies the subscription by stock code and product code. It uses
            // indexer initializers, so each assignment sets the key rather than adding it.
            var eventArgv = new PureDictionary() {
                  ["requestQuery"] = "99"  //查询下条标识，需要传1， 这栏传99
                , ["STOCK_CAP_INFO.STOCK_CODE"] = stockCode
                    ,["STOCK_PRODUCT_INFO.PRODUCT_CODE"] = productCode
                , ["STOCK_PRODUCT_INFO.PRODUCT_CODE"] = productCode   } ;
            SendTradeRequest(eventArgv, TradeProtocol.SP_CANCEL_DELIVERY_APPLY_NOSTANDARD, senderId);
        }

        //商品取消申购
        public void ReqSpCancelDeliveryApplyNoStandardEx(string stockCode, string applyId, string senderId = "")
        {
            // This overload shares the cancel protocol with the one above but identifies the
            // subscription by its id, sent under STOCK_PRODUCT_INFO.ID.
            var eventArgv = new PureDictionary() {
                  {"requestQuery","99"}  //查询下条标识，需要传1， 这栏传99
                , {"STOCK_CAP_INFO.STOCK_CODE",stockCode }
                    ,{"STOCK_PRODUCT_INFO.ID",applyId}
               } ;
            SendTradeRequest(eventArgv, TradeProtocol.SP_CANCEL_DELIVERY_APPLY_NOSTANDARD, senderId);
        }
        /// <summary>
        /// Looks up the description of a bank channel, sending the code under the lowercase key
        /// channel_code with no table prefix.
        /// </summary>
        public void ReqQueryBankChannelDesc(string channelCode, string senderId = "")
        {
            var eventArgv = new PureDictionary() { { "channel_code", channelCode } } ;
            SendTradeRequest(eventArgv, TradeProtocol.QUERY_BANK_CHANNEL_DESC, senderId);
        }
    }
}
