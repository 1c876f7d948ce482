/*
 * Named brush keys for the quote and trade panels, resolved against application resources through
 * CoreResource.FindRsource.
 */
using System.Windows.Media;

namespace Ralrorio.Base.Core
{
    /// <summary>
    /// 界面配色：取主题中同名的画刷
    /// </summary>
    public static class BaseColors
    {
        /// <summary>
        /// Each value equals its name and must match a key in the loaded theme file.
        /// </summary>
        public const string QuoteBackground = "QuoteBackground";
        public const string QuoteBorder = "QuoteBorder";
        public const string QuoteButtonBg = "QuoteButtonBg";
        public const string QuoteField = "QuoteField";
        public const string QuoteValue = "QuoteValue";
        public const string TradeInput = "TradeInput";
        public const string TradeInputBg = "TradeInputBg";

        /// <summary>
        /// 主题中按键取画刷，主题没有此键时为 null
        /// </summary>
        public static Brush GetBrush(string key)
        {
            // Returns null when the key is absent or its resource is not a Brush; theme keys are
            // present only after CoreResource.Instance has merged the theme manager.
            return CoreResource.FindRsource(key) as Brush;
        }
    }
}
