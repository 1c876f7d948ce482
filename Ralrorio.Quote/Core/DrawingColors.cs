/*
 * Maps a colour name to a new frozen solid brush: names in the fixed scheme table win, and
 * anything else goes through WPF's ColorConverter, which also accepts forms such as "#RRGGBB".
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Ralrorio.Quote.Core
{
    /// <summary>
    /// 行情配色：按颜色名取画刷。先查行情配色表，再按 WPF 颜色名（如 "Red"）解析。
    /// </summary>
    public static class DrawingColors
    {
        /// <summary>中性（平盘）色。</summary>
        public const string QuoteValue = "QuoteValue";

        /// <summary>上涨色。</summary>
        public const string QuoteValueRed = "QuoteValueRed";

        /// <summary>下跌色。</summary>
        public const string QuoteValueGreen = "QuoteValueGreen";

        /// <summary>金额色。</summary>
        public const string QuoteValueYellow = "QuoteValueYellow";

        /// <summary>
        /// The four extra named entries reuse the colours of QuoteValueRed, QuoteValueGreen and
        /// QuoteValueYellow, so changing one of those does not change them.
        /// </summary>
        private static readonly Dictionary<string, Color> Scheme = new Dictionary<string, Color>
        {
            { QuoteValue, Color.FromRgb(0x33, 0x33, 0x33) },
            { QuoteValueRed, Color.FromRgb(0xD9, 0x36, 0x3E) },
            { QuoteValueGreen, Color.FromRgb(0x1E, 0x9E, 0x5A) },
            { QuoteValueYellow, Color.FromRgb(0xB8, 0x86, 0x0B) },
            { "赞成买入色", Color.FromRgb(0xD9, 0x36, 0x3E) },
            { "反对卖出色", Color.FromRgb(0x1E, 0x9E, 0x5A) },
            { "商品名称", Color.FromRgb(0xB8, 0x86, 0x0B) },
            { "卖出金额", Color.FromRgb(0x1E, 0x9E, 0x5A) }
        };

        /// <summary>
        /// 取颜色名对应的画刷。
        /// </summary>
        /// <param name="name">配色名或 WPF 颜色名</param>
        public static Brush GetBrush(string name)
        {
            Color color;
            if (!Scheme.TryGetValue(name, out color))
            {
                // A name ColorConverter cannot parse makes this throw, and a null name already
                // throws in TryGetValue.
                color = (Color)ColorConverter.ConvertFromString(name);
            }
            var brush = new SolidColorBrush(color);
            // A frozen brush is read-only and can be used from any thread; each call still returns
            // a new instance.
            brush.Freeze();
            return brush;
        }
    }
}
