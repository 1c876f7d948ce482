using Ralrorio.Base.Core;

namespace Ralrorio.Base.ResKeys
{
    /// <summary>
    /// 行情与界面用到的资源键（Ralrorio.Globalization 的 Strings 中的键）
    /// </summary>
    public static class KeyTable
    {
        /// <summary>
        /// 最新
        /// </summary>
        public const string TickNewPrice = "NewPrice";

        /// <summary>
        /// 涨跌
        /// </summary>
        public const string TickRiseFall = "RiseFall";

        /// <summary>
        /// 涨幅
        /// </summary>
        public const string TickIncrease = "Quote_Increase";

        /// <summary>
        /// 当前用户信息中表示已登录交易的键
        /// </summary>
        public const string TabKeyTrade = "AccountID";

        /// <summary>
        /// 按键取行情字符串
        /// </summary>
        public static string GetQuoteResStrValueByKey(string key)
        {
            return CoreResource.GetString(key);
        }
    }
}
