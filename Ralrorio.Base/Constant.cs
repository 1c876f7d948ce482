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
            public const string TRADING = AppName;

            public const string COMMON = AppCommonName;

            public const string QUOTE = "QuoteSession";

            public const string QUOTE_SP = "QuoteSpSession";
        }
    }
}
