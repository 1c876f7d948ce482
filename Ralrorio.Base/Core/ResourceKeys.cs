/*
 * String keys for the main window and the pick-up form, plus the server names used to find a site
 * after a disconnect. The text keys go through CoreResource.GetString and are shown as they are
 * when Strings lacks them.
 */
namespace Ralrorio.Base.Core
{
    /// <summary>
    /// 主窗口所用的字符串键（键即文本，经 CoreResource.GetString 取用）
    /// </summary>
    public static class ResourceKeys
    {
        public const string Tip = CoreResource.Tip;
        public const string NetInfo = "【网络连接初始化】";
        public const string WaitForQuote = "【等待行情连接】";
        public const string WaitfordataProcessM = "【等待数据处理】";
        public const string SetSysConfig = "【系统配置初始化】";
        public const string NoTradeAccountTips = "确定要关闭交易吗？";
        public const string CloseLoginTip = "确定要退出当前交易账号吗？";
        public const string CloseTradeTips = "确定要退出程序吗？";

        /// <summary>
        /// 连接断开时按服务器名找站点，键即站点表中的服务器名
        /// </summary>
        public const string Quote = global::Ralrorio.Constant.ServerType.QUOTE_SP;
        /// <summary>
        /// Trade and Base equal the trading and common session names, while Quote above points at
        /// QUOTE_SP ("QuoteSpSession"), not at QUOTE.
        /// </summary>
        public const string Trade = global::Ralrorio.Constant.ServerType.TRADING;
        public const string Base = global::Ralrorio.Constant.ServerType.COMMON;
    }

    /// <summary>
    /// 提货界面的提示字符串键（键即文本）
    /// </summary>
    public static class I18NKey
    {
        /// <summary>
        /// MSG_Tips and ResourceKeys.Tip both reuse CoreResource.Tip, so one Strings entry serves
        /// as the title for both.
        /// </summary>
        public const string MSG_Tips = CoreResource.Tip;
        public const string TXT_000355 = "请输入商品代码";
        public const string LBL_145511 = "请输入收货地址";
        public const string LBL_145515 = "收货地址须包含中文";
        public const string LBL_210032 = "请输入联系电话";
        public const string LBL_145581 = "联系电话格式不正确";
        public const string LBL_145594 = "请输入联系人";
    }

    /// <summary>
    /// 界面字符串
    /// </summary>
    public static class RalrorioUI
    {
        /// <summary>
        /// 规则同 CoreResource.GetString
        /// </summary>
        public static string GetString(string key)
        {
            // Passes the key straight to CoreResource.GetString, where a null key throws.
            return CoreResource.GetString(key);
        }
    }
}
