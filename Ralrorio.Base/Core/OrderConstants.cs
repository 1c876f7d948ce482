/*
 * Field names and code values for order and trade query replies. EsNormalDataKey names the columns
 * of an order query row. Its order-method, state and direction cells hold EdEntrustProp,
 * EdEntrustStatus and EsEntrustBs codes. All codes are strings, so state "10" is matched as text
 * and is never equal to "1"; a text sort places "10" between "1" and "2".
 */
namespace Ralrorio.Base.Core
{
    /// <summary>
    /// 委托查询应答的字段名
    /// </summary>
    public static class EsNormalDataKey
    {
        /// <summary>证券代码</summary>
        public const string WT_ZQDM = "WT_ZQDM";

        /// <summary>证券名称</summary>
        public const string WT_ZQMC = "WT_ZQMC";

        /// <summary>买卖方向</summary>
        public const string WT_MMCD = "WT_MMCD";

        /// <summary>委托数量</summary>
        public const string WT_WTSL = "WT_WTSL";

        /// <summary>委托价格</summary>
        public const string WT_WTJG = "WT_WTJG";

        /// <summary>成交数量</summary>
        public const string WT_CJSL = "WT_CJSL";

        /// <summary>成交均价</summary>
        public const string WT_CJJJ = "WT_CJJJ";

        /// <summary>委托状态</summary>
        public const string WT_WTZT = "WT_WTZT";

        /// <summary>委托方式</summary>
        public const string WT_WTFS = "WT_WTFS";

        /// <summary>委托时间</summary>
        public const string WT_WTSJ = "WT_WTSJ";

        /// <summary>委托编号</summary>
        public const string WT_WTBH = "WT_WTBH";

        /// <summary>报单流水号</summary>
        public const string WT_BTLSH = "WT_BTLSH";
    }

    /// <summary>
    /// 委托方式的取值（即买入表单所发的委托属性：1 为限价）
    /// </summary>
    public static class EdEntrustProp
    {
        /// <summary>限价</summary>
        public const string Limit = "1";

        /// <summary>市价中心</summary>
        public const string MarketCenter = "2";

        /// <summary>市价最优</summary>
        public const string MarketTop = "3";
    }

    /// <summary>
    /// 委托状态的取值
    /// </summary>
    public static class EdEntrustStatus
    {
        /// <summary>待报</summary>
        public const string Pending = "1";

        /// <summary>已报</summary>
        public const string Report = "2";

        /// <summary>已报待成</summary>
        public const string ReportPending = "3";

        /// <summary>部成待撤</summary>
        public const string CannelPending = "4";

        /// <summary>部分撤单</summary>
        public const string CannelPart = "5";

        /// <summary>已撤</summary>
        public const string CannelAll = "6";

        /// <summary>部分成交</summary>
        public const string DealPart = "7";

        /// <summary>全部成交</summary>
        public const string DealAll = "8";

        /// <summary>废单</summary>
        public const string Invalid = "9";

        /// <summary>部撤已报</summary>
        public const string CannelReport = "10";
    }

    /// <summary>
    /// 买卖方向的取值（与 EnumEntrustBs 相同）
    /// </summary>
    public static class EsEntrustBs
    {
        /// <summary>
        /// Here "1" means buy, but in ConstDefine "1" is ORDER_SELL, so reading a code against the
        /// wrong table reverses its meaning.
        /// </summary>
        public const string Buy = "1";

        public const string Sale = "2";
    }

    /// <summary>
    /// 成交查询应答的字段名
    /// </summary>
    public static class Field
    {
        /// <summary>
        /// Trade query rows use Symbol and Name, not the SecurityCode and SecurityName keys of
        /// AbstractComm.
        /// </summary>
        public const string Symbol = "Symbol";

        public const string Name = "Name";

        /// <summary>
        /// EntrustBs through BusinessTime have the same text as the AbstractComm F_ constants of
        /// the same names, so both sets address the same key.
        /// </summary>
        public const string EntrustBs = "EntrustBs";

        public const string EntrustProp = "EntrustProp";

        public const string BusinessAmount = "BusinessAmount";

        public const string BusinessPrice = "BusinessPrice";

        public const string BusinessBalance = "BusinessBalance";

        public const string BusinessTime = "BusinessTime";

        /// <summary>成交编号，与 Constant.BUSINESS_NO 同一字段</summary>
        public const string BusinessNo = global::Ralrorio.Constant.BUSINESS_NO;
    }
}
