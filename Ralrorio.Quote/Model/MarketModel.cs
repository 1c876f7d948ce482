/*
 * Plain data holder for one market entry in the quote menu: its name, shortcut text and market
 * type.
 */
namespace Ralrorio.Quote.Model
{
    /// <summary>
    /// 行情菜单中的一个市场项
    /// </summary>
    public class MarketModel
    {
        public string MarketName { get; set; }

        public string InputGestureText { get; set; }

        public ushort MarKetType { get; set; }
    }
}
