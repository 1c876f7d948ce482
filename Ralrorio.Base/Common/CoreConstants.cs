/*
 * Holds the string constants used around login and account data: field names read from login,
 * user-info and market-scope responses, the login function code, lock and request-identifier keys,
 * field names of fund responses, and fixed input-error texts. All are const, so each value is
 * compiled into its callers, and changing one means rebuilding every assembly that uses it. Some
 * classes hold the same literal under different names, and a lookup through either name reaches
 * the same key.
 */
namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 用户信息的字段名
    /// </summary>
    public static class FieldConstant
    {
        /// <summary>账户（用户信息以此为键）</summary>
        public const string Account = "AccountID";

        /// <summary>交易令牌（在应答的 OtherInfos 中）</summary>
        public const string Entrust_Token = "EntrustToken";
    }

    /// <summary>
    /// 登录的功能号，与 ReqClientLogin 所发相同
    /// </summary>
    public static class FuncConstant
    {
        /// <summary>
        /// FuncConstant.FUNC_USER_LOGIN and CoreConst.AccountLogon hold the same literal, so code
        /// keyed on either one sees the same login response. If the login code changes, both must
        /// change together.
        /// </summary>
        public const string FUNC_USER_LOGIN = "5A5A";
    }

    /// <summary>
    /// 登录的功能号，与 ReqClientLogin 所发相同
    /// </summary>
    public static class CoreConst
    {
        public const string AccountLogon = "5A5A";
    }

    /// <summary>
    /// 登录与市场范围应答的字段名
    /// </summary>
    public static class CoreProtocol
    {
        public const string BASE_ZERO = "0";

        /// <summary>用户代码，与 FieldConstant.Account 同一字段</summary>
        public const string USER_FLD__USER_CODE = "AccountID";

        public const string USER_FLD__USER_NAME = "AccountName";

        public const string USERINFO_FLD__IS_SP_USER = "IS_SP_USER";

        public const string USERINFO_FLD__STATUS = "STATUS";

        public const string MARKET_SCOPE_FLD__MARKET_CODE = "MARKET_CODE";

        public const string MARKET_SCOPE_FLD__PRICE_UNIT = "PRICE_UNIT";

        public const string MARKET_SCOPE_FLD__SYMBOL_LEVEL = "SYMBOL_LEVEL";
    }

    /// <summary>
    /// 信用查询的功能号（客户端不发此请求）
    /// </summary>
    public static class NetworkInfoTable
    {
        public const string CREDIT_QUERY = "6100";
    }

    /// <summary>
    /// 信用等级的字段名
    /// </summary>
    public static class CreditData
    {
        public const string CREDIT_LEVEL = "CREDIT_LEVEL";
    }

    /// <summary>
    /// 应用常量：锁定、消息令牌与分级基金应答的字段名
    /// </summary>
    public static class AppConstants
    {
        /// <summary>锁定窗口登记与请求标识所用的键</summary>
        public const string LOCK_USER_KEY = "LockUser";

        /// <summary>极速交易用户的请求标识</summary>
        public const string SP_USER_CODE = "SpUser";

        /// <summary>登录时交易已锁定的消息与其令牌</summary>
        public const string LOGIN_LOCKED = "LoginLocked";

        public const string TOKEN_LOGIN_LOCKED = "TokenLoginLocked";

        /// <summary>请求标识的后缀</summary>
        public const string CfIntentTradeBuy = "CfIntentTradeBuy";

        public const string CfIntentTradeSell = "CfIntentTradeSell";

        public const string CfItemQuerySelf = "CfItemQuerySelf";

        /// <summary>关闭意向交易窗口的消息：券商设置中的字符串键，意向交易界面以 GetStringBrokerInSetting(100063/100061) 比较</summary>
        public const string COMMAND_CLOSE_CF_INTENT_BUY = "100063";

        public const string COMMAND_CLOSE_CF_INTENT_SELL = "100061";

        /// <summary>应答字段：产品名称、可用资金、可用份额</summary>
        public const string CfName = "cf_name";

        public const string MoneyAvailable = "money_available";

        /// <summary>
        /// Unlike CfName and MoneyAvailable, the available-share key is an upper-case literal that
        /// does not follow the property's name, so a search for cf_ keys will not find it.
        /// </summary>
        public const string CfAmount = "CAN_APPLY_AMOUNT_SELL";

        /// <summary>窗口标题的资源键</summary>
        public const string WindowTitle = "WindowTitle";
    }

    /// <summary>
    /// 界面文字
    /// </summary>
    public static class Language
    {
        public const string SYMBOLE_KUO = "(";

        public const string SYMBOLE_KUO_R = ")";

        /// <summary>
        /// These messages report, in order: a field name unknown to validation, an empty security
        /// code, a code that is not 6 characters, an empty price and an empty quantity.
        /// </summary>
        public const string CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_COLUMNNAME = "尝试验证未知的字段";

        public const string CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_SYMBOL1 = "证券代码不能为空";

        public const string CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_SYMBOL2 = "证券代码必须为6位";

        public const string CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_VALIDATEPRICE = "价格不能为空";

        public const string CV_CI_RALRORIO_VIEWMODEL_ORDERSELLVIEWMODEL_ERROR_VALIDATEQUANTITY = "数量不能为空";
    }
}
