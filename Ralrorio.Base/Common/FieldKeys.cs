/*
 * Collects the string keys used to read response rows and fill requests, grouped by feature, along
 * with the string codes those fields hold: delivery statuses, take-delivery statuses, offer
 * statuses, ration apply statuses and offer types. Keys are exact literals, and the same idea is
 * spelled differently in different responses (StockCode, STOCK_CODE, STOCKCODE), so use the class
 * that matches the response being read. Status codes are strings and must be compared by equality,
 * not by numeric order. CommonStatus uses "10" for one state and defines no "3".
 */
namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 当前用户信息中资金账号的字段名（与 FieldConstant.Account 同一字段）
    /// </summary>
    public static class CommQueryKeyConst
    {
        /// <summary>
        /// Aliases FieldConstant.Account, as C.FundAccount and CommonHelper.FundAccount also do, so
        /// all three read the same user-info field. Because these are const, the value is copied
        /// into callers when they compile, and other assemblies must be rebuilt if
        /// FieldConstant.Account changes.
        /// </summary>
        public const string FUNDACCOUNT = FieldConstant.Account;
    }

    /// <summary>
    /// 当前用户信息中资金账号的字段名（与 FieldConstant.Account 同一字段）
    /// </summary>
    public static class C
    {
        public const string FundAccount = FieldConstant.Account;
    }

    /// <summary>
    /// 分级基金：资金账号的字段名与收益方式的取值
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// Besides this alias, CommonHelper holds the income-mode codes FixIncome "1" and Divide
        /// "0". They are strings, so a value such as "01" does not match either of them.
        /// </summary>
        public const string FundAccount = FieldConstant.Account;

        /// <summary>每日收益</summary>
        public const string FixIncome = "1";

        /// <summary>每次分红</summary>
        public const string Divide = "0";
    }

    /// <summary>
    /// 银行签约信息应答的字段名（与 CashInView、QueryCashInOut 所读的相同）
    /// </summary>
    public static class ResponseDataName
    {
        /// <summary>
        /// These bank keys are PascalCase, while TagName's bank keys (BANK_CODE, BANK_NAME) are
        /// upper snake case, so each set only fits its own response.
        /// </summary>
        public const string BankChannel = "BankChannel";

        public const string BankChannelName = "BankChannelName";

        public const string BankCode = "BankCode";

        public const string BankCardNo = "BankCardNo";

        public const string BankAcctStatus = "BankAcctStatus";

        public const string BankAcctType = "BankAcctType";

        public const string MobileTel = "MobileTel";
    }

    /// <summary>
    /// 资金账户系统号的字段名（与 ResQueryMainBank 所读的相同）
    /// </summary>
    public static class TradeFactoryConstant
    {
        public const string CAPITAL_ACCOUNT_SYS_NO = "CapitalAccountSysNo";
    }

    /// <summary>
    /// 历史成交应答的字段名（与 Field、AbstractComm.F_* 同名的字段取同一值）
    /// </summary>
    public static class KeyString
    {
        /// <summary>
        /// KeyString.StockName and KeyWordHelper.StockName are the same literal and read the same
        /// column. StockCode here differs from CommonCode.STOCK_CODE and ClientDataCode.STOCKCODE.
        /// </summary>
        public const string StockCode = "StockCode";

        public const string StockName = "StockName";

        public const string EntrustBs = "EntrustBs";

        /// <summary>
        /// WfDataSet rows hold strings, so amount, price and balance fields arrive as text and the
        /// reader must parse them. GetWfInfoDataSet converts only whole numbers, to Int64, so a
        /// price like "9.85" stays a string.
        /// </summary>
        public const string BusinessAmount = "BusinessAmount";

        public const string BusinessPrice = "BusinessPrice";

        public const string BusinessBalance = "BusinessBalance";

        public const string BusinessTime = "BusinessTime";

        public const string OccurBalance = "OccurBalance";

        public const string InitDate = "InitDate";
    }

    /// <summary>
    /// 交收持仓与交收申请应答的字段名
    /// </summary>
    public static class CommonCode
    {
        /// <summary>
        /// STATUS and VALID_STATUS are separate keys. The delivery status codes in CommonStatus are
        /// plain strings such as "10", matched by equality.
        /// </summary>
        public const string STOCK_CODE = "STOCK_CODE";

        public const string STOCK_NAME = "STOCK_NAME";

        public const string PRODUCT_CODE = "PRODUCT_CODE";

        public const string PRODUCT_NAME = "PRODUCT_NAME";

        public const string PRODUCT_HOLDER = "PRODUCT_HOLDER";

        public const string QUERY_TIME = "QUERY_TIME";

        public const string POSITION_STR = "POSITION_STR";

        public const string STATUS = "STATUS";

        public const string VALID_STATUS = "VALID_STATUS";

        public const string ADDRESS = "ADDRESS";

        public const string TELEPHONE = "TELEPHONE";

        public const string POSTCODE = "POSTCODE";

        public const string CONTACT = "CONTACT";

        public const string DELIVER_EXPFEE_FROZEN = "DELIVER_EXPFEE_FROZEN";

        public const string DELIVER_EXPFEE = "DELIVER_EXPFEE";

        public const string DELIVER_FEE = "DELIVER_FEE";
    }

    /// <summary>
    /// 交收的状态代码
    /// </summary>
    public static class CommonStatus
    {
        /// <summary>已收市</summary>
        public const string RECEIVED_STATUS = "0";

        /// <summary>申请中</summary>
        public const string APPLYING_STATUS = "1";

        /// <summary>申请中-取消</summary>
        public const string APPLYING_CANCEL_STATUS = "2";

        /// <summary>申请成功-交割单</summary>
        public const string DELIVERY_STATUS = "10";

        /// <summary>已取消</summary>
        public const string DELIVERY_CANCEL_STATUS = "4";

        /// <summary>交割处理中</summary>
        public const string DELIVERY_PROCESSING_STATUS = "5";
    }

    /// <summary>
    /// 持仓明细与提货申请应答的字段名
    /// </summary>
    public static class ClientDataCode
    {
        /// <summary>
        /// Keys here have no separators (STOCKCODE, BUSINESSPRICE), unlike CommonCode's STOCK_CODE,
        /// so rows from the position-detail and take-delivery responses must be read with this
        /// class.
        /// </summary>
        public const string CSDTLID = "CSDTLID";

        public const string STOCKCODE = "STOCKCODE";

        public const string STOCKNAME = "STOCKNAME";

        public const string BUSINESSPRICE = "BUSINESSPRICE";

        public const string BUSINESSAMOUNT = "BUSINESSAMOUNT";

        /// <summary>
        /// TCURRENTAMOUNT and CURRENTAMOUNT differ only by the leading T and are separate keys.
        /// </summary>
        public const string TCURRENTAMOUNT = "TCURRENTAMOUNT";

        public const string CURRENTAMOUNT = "CURRENTAMOUNT";

        public const string ENABLEAMOUNT = "ENABLEAMOUNT";

        public const string TOTALFETCHAMOUNT = "TOTALFETCHAMOUNT";

        public const string FROZENAMOUNT = "FROZENAMOUNT";

        public const string PRICE = "PRICE";

        public const string REFPL = "REFPL";

        public const string PL = "PL";

        public const string TBUSINESSDTTM = "TBUSINESSDTTM";

        public const string BUSINESSCODE = "BUSINESSCODE";

        public const string TAKEAPPLYID = "TAKEAPPLYID";

        public const string INITDATE = "INITDATE";

        public const string CLIENTID = "CLIENTID";

        public const string TAKEWAY = "TAKEWAY";

        public const string CONTACTS = "CONTACTS";

        public const string CONTACTSTEL = "CONTACTSTEL";

        public const string CONTACTSADDRESS = "CONTACTSADDRESS";

        public const string CONTACTSZIPCODE = "CONTACTSZIPCODE";

        public const string TAKEAMOUNT = "TAKEAMOUNT";

        public const string TAKEFARE0 = "TAKEFARE0";

        public const string TAKEEXPCOST = "TAKEEXPCOST";

        /// <summary>
        /// The take-delivery status codes are kept in TAStatus and HPStatus, where each value
        /// equals its constant's name.
        /// </summary>
        public const string TAKESTATUS = "TAKESTATUS";

        public const string APPLYDTTM = "APPLYDTTM";

        public const string REMARK = "REMARK";
    }

    /// <summary>
    /// 提货的状态代码
    /// </summary>
    public static class TAStatus
    {
        /// <summary>
        /// COMMACAPYF, COMM_ACAPT and HPStatus.COMM_ACPT_F are three different literals, so a match
        /// must use the exact constant, not a look-alike spelling.
        /// </summary>
        public const string SUB_AUDIT = "SUB_AUDIT";

        public const string COMM_ACAPT = "COMM_ACAPT";

        public const string CANCEL = "CANCEL";

        public const string COMMACAPYF = "COMMACAPYF";
    }

    /// <summary>
    /// 提货的状态代码
    /// </summary>
    public static class HPStatus
    {
        public const string COMM_ACPT_F = "COMM_ACPT_F";

        public const string ANSY = "ANSY";
    }

    /// <summary>
    /// 业务返回码
    /// </summary>
    public enum BizErrorCode
    {
        /// <summary>
        /// Only SUCCESS is defined. Its 0 lines up with WfDataSet.ReturnCode, which is an int, so
        /// compare with (int)BizErrorCode.SUCCESS.
        /// </summary>
        SUCCESS = 0
    }

    /// <summary>
    /// 重置密码请求与银行列表应答的字段名
    /// </summary>
    public static class TagName
    {
        /// <summary>
        /// The keys from CLIENT_ID through SMS_VERIFY_CODE are fields of the reset-password
        /// request. BANK_CODE, BANK_NAME and BANK_BRANCH_NAME are read from the bank list response.
        /// </summary>
        public const string CLIENT_ID = "CLIENT_ID";

        public const string ID_KIND = "ID_KIND";

        public const string ID_NO = "ID_NO";

        public const string PWD_TYPE = "PWD_TYPE";

        public const string ORIG_PWD = "ORIG_PWD";

        public const string NEW_PWD = "NEW_PWD";

        public const string MOBILE_TEL = "MOBILE_TEL";

        public const string SMS_TOKEN = "SMS_TOKEN";

        public const string SMS_VERIFY_CODE = "SMS_VERIFY_CODE";

        public const string BANK_CODE = "BANK_CODE";

        public const string BANK_NAME = "BANK_NAME";

        public const string BANK_BRANCH_NAME = "BANK_BRANCH_NAME";
    }

    /// <summary>
    /// 托管方案与托管申请应答的字段名
    /// </summary>
    public static class KeyWordHelper
    {
        public const string TrusteeshipId = "TrusteeshipId";

        public const string ListedCode = "ListedCode";

        public const string StockName = "StockName";

        public const string PlanNo = "PlanNo";

        public const string TrustInAmount = "TrustInAmount";

        public const string WhName = "WhName";

        public const string TrustFee = "TrustFee";

        public const string HangFee = "HangFee";

        public const string HangGuidePrice = "HangGuidePrice";

        public const string OnlineOfferRatio = "OnlineOfferRatio";

        public const string IpoOfferRatio = "IpoOfferRatio";

        public const string AuditStatus = "AuditStatus";

        public const string TrustDate = "TrustDate";

        public const string TrustBeginDateTime = "TrustBeginDateTime";

        public const string TrustEndDateTime = "TrustEndDateTime";

        public const string ReceiveBeginDateTime = "ReceiveBeginDateTime";

        public const string ReceiveEndDateTime = "ReceiveEndDateTime";
    }

    /// <summary>
    /// 配售的状态（与 TGTSL_STATUS 的代码相同）
    /// </summary>
    public static class EnumOfferStatus
    {
        /// <summary>配售中</summary>
        public const string USABLE = "SL";

        /// <summary>已成交</summary>
        public const string DONE = "DL";

        /// <summary>已过期</summary>
        public const string EXPIRED = "EP";

        /// <summary>已作废</summary>
        public const string REVOKE = "WD";
    }

    /// <summary>
    /// 配售的申购状态
    /// </summary>
    public static class RationApplyStatus
    {
        /// <summary>未配售</summary>
        public const string UNAPPLIED = "0";

        /// <summary>允许配售</summary>
        public const string ALLOW = "1";

        /// <summary>符合条件但不允许配售</summary>
        public const string NOALLOW = "2";

        /// <summary>不符合条件</summary>
        public const string NOT = "3";
    }

    /// <summary>
    /// 配售的类型
    /// </summary>
    public static class EnumOfferType
    {
        /// <summary>配股</summary>
        public const string EXPIRED = "1";

        /// <summary>普通股红</summary>
        public const string USABLE = "2";

        /// <summary>分红</summary>
        public const string DONE = "3";

        /// <summary>基金红</summary>
        public const string FUND = "4";
    }

    /// <summary>
    /// 分级基金委托方向（ReqCfDealTrade 的 entrustBs）
    /// </summary>
    public enum CfDealTradeType
    {
        /// <summary>
        /// Name is the label shown for the direction and Value is the string sent as entrustBs.
        /// Both are reached only by reflecting on the enum field. The members' own numbers (CF_BUY
        /// 0, CF_SELL 1) come from their order, so reordering them changes those numbers but not
        /// the Values sent.
        /// </summary>
        [NameValuePair(Name = "买", Value = "0")]
        CF_BUY,

        [NameValuePair(Name = "卖", Value = "1")]
        CF_SELL
    }

    /// <summary>
    /// 分级基金意向方向（ReqCfIntentTrade 的 entrustBs）
    /// </summary>
    public static class CoreConfig
    {
        /// <summary>
        /// These carry the same "0"/"1" strings as CfDealTradeType's Values, but for intent trades.
        /// They are plain consts, so no reflection is needed to read them.
        /// </summary>
        public const string IntentSubscribe = "0";

        public const string IntentRedeem = "1";
    }

    /// <summary>
    /// 委托价格类型
    /// </summary>
    public static class OrderPriceType
    {
        /// <summary>限价，与 EntrustProp.LIMITED 相同</summary>
        public const string LimitPrice = "0";
    }
}
