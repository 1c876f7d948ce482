/*
 * Session names, which also serve as server types (ServerName in the site table), plus the key for
 * the error message title.
 */
namespace Ralrorio
{
    /// <summary>
    /// 会话名与服务器类型（站点表中的 ServerName）
    /// </summary>
    public static class Constant
    {
        /// <summary>交易会话</summary>
        public const string AppName = "TradeSession";

        /// <summary>公共会话</summary>
        public const string AppCommonName = "CommonSession";

        /// <summary>成交编号的字段名</summary>
        public const string BUSINESS_NO = "BusinessNo";

        public static class ServerType
        {
            /// <summary>
            /// TRADING and COMMON reuse the session names, so a server type and its session name
            /// are one string, for example "TradeSession".
            /// </summary>
            public const string TRADING = AppName;

            public const string COMMON = AppCommonName;

            public const string QUOTE = "QuoteSession";

            public const string QUOTE_SP = "QuoteSpSession";
        }
    }

    /// <summary>
    /// 界面消息的标题（键即文本）。与 Constant 同在 Ralrorio 命名空间，
    /// 客户端中先于 System.Windows.ResourceKey 找到
    /// </summary>
    public static class ResourceKey
    {
        /// <summary>
        /// Resolves to "错误信息"; CoreResource.GetString returns the translated title for it, or this
        /// text unchanged when Strings has no such entry.
        /// </summary>
        public const string MessageError = Ralrorio.Base.Core.CoreResource.ERROR_INFO;
    }
}
