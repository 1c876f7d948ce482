namespace Ralrorio.Comm
{
    /// <summary>
    /// 会话名，即站点表中服务器的 ServerName
    /// </summary>
    public static class NetType
    {
        /// <summary>
        /// 交易服务器
        /// </summary>
        public const string Trade = "TradeSession";

        /// <summary>
        /// 公共服务器
        /// </summary>
        public const string Common = "CommonSession";
    }
}
