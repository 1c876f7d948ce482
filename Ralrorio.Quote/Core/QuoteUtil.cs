/*
 * Formats money amounts for display in units of 万 and 亿, using the invariant culture so the
 * decimal point is always '.'.
 */
using System;
using System.Globalization;

namespace Ralrorio.Quote.Core
{
    /// <summary>
    /// 行情数值的显示格式。
    /// </summary>
    public static class QuoteUtil
    {
        /// <summary>
        /// 金额的显示文本：满一亿以“亿”、满一万以“万”为单位，保留两位小数；不足一万按 decimals 位小数显示。
        /// </summary>
        /// <param name="money">金额</param>
        /// <param name="unit">金额的单位（每单位的元数）</param>
        /// <param name="zeroText">金额为 0 时显示的文本</param>
        /// <param name="decimals">不足一万时的小数位数</param>
        public static string GetTotalMoney(double money, int unit, string zeroText, int decimals = 2)
        {
            // Example: money 12345 with unit 1 is at least 10000, so 1.2345 formats as "1.23万".
            // Money 0.5 with unit 1 and decimals 2 gives "0.50". Money -150000000 gives "-1.50亿",
            // because the thresholds compare Math.Abs(amount).
            var amount = money * unit;
            if (amount == 0)
            {
                return zeroText;
            }
            if (Math.Abs(amount) >= 100000000)
            {
                return (amount / 100000000).ToString("F2", CultureInfo.InvariantCulture) + "亿";
            }
            if (Math.Abs(amount) >= 10000)
            {
                return (amount / 10000).ToString("F2", CultureInfo.InvariantCulture) + "万";
            }
            return amount.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }
    }
}
