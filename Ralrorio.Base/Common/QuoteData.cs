/*
 * Defines the callback delegate shapes used for quotes: asking for a symbol, a symbol at an
 * interval, a plain call, a portfolio membership test, an object handoff and a progress text. It
 * also defines the quote types: Tick holds a symbol's current prices and five bid and ask levels,
 * Security holds a symbol's fixed facts plus its latest Tick, and three further types have no
 * members.
 */
namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 请求某个品种的数据
    /// </summary>
    public delegate void SymDelegate(string symbol);

    /// <summary>
    /// 请求某个品种某个周期的数据
    /// </summary>
    public delegate void SymBarIntervalDelegate(string symbol, int interval);

    /// <summary>
    /// Takes and returns nothing, for callbacks that need no symbol.
    /// </summary>
    public delegate void VoidDelegate();

    /// <summary>
    /// 查询品种是否在自选中
    /// </summary>
    public delegate bool PortfolioDelegate(string symbol);

    public delegate void ObjectDelegate(object obj);

    /// <summary>
    /// 报告一条载入进度文字
    /// </summary>
    public delegate void DebugDelegate(string msg);

    /// <summary>
    /// 一个品种的当前行情
    /// </summary>
    public class Tick
    {
        public string Code { get; set; }

        public double NewPrice { get; set; }

        public double Open { get; set; }

        public double MaxPrice { get; set; }

        public double MinPrice { get; set; }

        /// <summary>
        /// 成交金额
        /// </summary>
        public double TotalAmount { get; set; }

        /// <summary>
        /// BuyPriceN pairs with BuyVolumeN, and SellPriceN with SellVolumeN, for N from 1 to 5; all
        /// of them are doubles.
        /// </summary>
        public double BuyPrice1 { get; set; }

        public double BuyPrice2 { get; set; }

        public double BuyPrice3 { get; set; }

        public double BuyPrice4 { get; set; }

        public double BuyPrice5 { get; set; }

        public double SellPrice1 { get; set; }

        public double SellPrice2 { get; set; }

        public double SellPrice3 { get; set; }

        public double SellPrice4 { get; set; }

        public double SellPrice5 { get; set; }

        /// <summary>
        /// 买一至买五、卖一至卖五各档的挂单数量
        /// </summary>
        public double BuyVolume1 { get; set; }

        public double BuyVolume2 { get; set; }

        public double BuyVolume3 { get; set; }

        public double BuyVolume4 { get; set; }

        public double BuyVolume5 { get; set; }

        public double SellVolume1 { get; set; }

        public double SellVolume2 { get; set; }

        public double SellVolume3 { get; set; }

        public double SellVolume4 { get; set; }

        public double SellVolume5 { get; set; }
    }

    /// <summary>
    /// 品种：代码、名称、价格精度、昨收与涨跌停价，以及当前行情
    /// </summary>
    public class Security
    {
        public string Code { get; set; }

        public string StockName { get; set; }

        /// <summary>
        /// 价格的小数位数
        /// </summary>
        public int Decimals { get; set; }

        public double PrevClose { get; set; }

        public double UpPrice { get; set; }

        public double DownPrice { get; set; }

        /// <summary>
        /// This is a reference type, so it is null until a tick is assigned; check it before
        /// reading prices.
        /// </summary>
        public Tick CurrentTick { get; set; }

        /// <summary>
        /// 是否指数，由行情数据给出
        /// </summary>
        public bool IndexFlag { get; set; }

        /// <summary>
        /// Returns IndexFlag unchanged, so setting IndexFlag is the only way to change the answer.
        /// </summary>
        public bool IsIndex()
        {
            return IndexFlag;
        }
    }

    /// <summary>
    /// 简易行情（推送给列表界面）
    /// </summary>
    public class SimpleTick
    {
    }

    /// <summary>
    /// 分时数据
    /// </summary>
    public class TrendList
    {
    }

    /// <summary>
    /// K 线数据
    /// </summary>
    public class AnsDayData
    {
    }
}
