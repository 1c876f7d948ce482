/*
 * Carries a buy or sell direction and a symbol between views, plus a text price for flash trades,
 * either as message data or inside a routed event for quick trades.
 */
using System.Windows;

namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 买卖方向
    /// </summary>
    public enum BuyOrSell
    {
        Buy,
        Sell
    }

    /// <summary>
    /// 买卖方向（与 BuyOrSell 相同）
    /// </summary>
    public static class DirectionType
    {
        /// <summary>
        /// A const alias of BuyOrSell.Buy, so comparing with either one gives the same result.
        /// </summary>
        public const BuyOrSell BUY = BuyOrSell.Buy;
    }

    /// <summary>
    /// 消息数据：一个品种（如 ForwardTrend）
    /// </summary>
    public class SymbolField
    {
        public string Symbol { get; set; }
    }

    /// <summary>
    /// 消息数据：快速下单的品种与方向
    /// </summary>
    public struct QuickTradeField
    {
        public BuyOrSell Direction { get; set; }

        public string Symbol { get; set; }
    }

    /// <summary>
    /// 消息数据：闪电下单的品种、方向与价格
    /// </summary>
    public struct FlashTradeField
    {
        public BuyOrSell Direction { get; set; }

        public string Symbol { get; set; }

        public string Price { get; set; }
    }

    /// <summary>
    /// 快速下单的路由事件参数
    /// </summary>
    public class QuickTradeEventArgs : RoutedEventArgs
    {
        public QuickTradeEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }

        /// <summary>
        /// QuickTradeField is a struct, so this getter returns a copy. Change it by assigning a
        /// whole new value, because setting e.Field.Symbol directly does not compile.
        /// </summary>
        public QuickTradeField Field { get; set; }
    }

    public delegate void QuickTradeDelegate(object sender, QuickTradeEventArgs e);
}
