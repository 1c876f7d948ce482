// 替身服务器（stubs/TradeServer）的一部分：代替行情服务器（无法获得）。行情监听（SystemNo 102）按 Ralrorio.Comm 的线路格式
// 应答商品列表，并向请求过它的连接推送行情；行情都由替身自己的状态算出：最新价与当日开盘、最高、最低、成交金额来自成交，
// 五档买卖来自委托簿，价格精度、昨收与涨跌停价读自 TradeServerData.json。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Ralrorio.Comm.Protocol.Wfatc;

namespace Ralrorio.TradeServer
{
    /// <summary>
    /// 行情服务器的功能号 -> 处理。8001 商品列表：每个商品一行；请求的连接此后收到 8002 行情推送，变化的商品一行。
    /// 行的字段与客户端 Ralrorio.Quote 的 QuoteComm 所读相同：Code、StockName、Decimals、PrevClose、UpPrice、DownPrice、
    /// MarketType、MarketName 与 Tick 的数值字段（NewPrice、Open、MaxPrice、MinPrice、TotalAmount、BuyPrice1..5、BuyVolume1..5、
    /// SellPrice1..5、SellVolume1..5）。
    /// </summary>
    public static class QuoteFunctions
    {
        public const int SystemNo = 102;

        public const string SecurityList = "8001";

        public const string TickPush = "8002";

        /// <summary>
        /// 替身的商品同在一个市场（交割记录的交易所名也是它）
        /// </summary>
        private const ushort MarketType = 0x1100;

        private const string MarketName = "现货市场";

        public static Dictionary<string, Action<Call>> Create()
        {
            return new Dictionary<string, Action<Call>> { [SecurityList] = List };
        }

        /// <summary>
        /// 商品列表；请求的连接从此收到行情推送，写不出（连接已断）时不再推送
        /// </summary>
        private static void List(Call call)
        {
            var state = call.State;
            foreach (var product in state.Products)
                Quote(state, product, call.Row());
            var connection = call.Connection;
            Action<string> push = null;
            push = code =>
            {
                var data = new TradeData();
                data.Table.Add(Quote(state, state.FindProduct(code), new Dictionary<string, string>()));
                var message = new WfMessage { SystemNo = SystemNo, MessageUnits = { new WfMessageUnit { FuncNo = TickPush, Data = data } } };
                try
                {
                    connection.Write(message);
                }
                catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
                {
                    state.ProductChanged -= push;
                }
            };
            state.ProductChanged += push;
        }

        /// <summary>
        /// 一个商品的行：商品字段、最新价、当日行情与委托簿的五档（买盘价高的在前、卖盘价低的在前，数量为该价未成交的合计，空档为 0）
        /// </summary>
        private static Dictionary<string, string> Quote(TradeState state, Product product, Dictionary<string, string> row)
        {
            row["Code"] = product.Code;
            row["StockName"] = product.Name;
            row["Decimals"] = Text(product.Decimals);
            row["PrevClose"] = Text(product.PrevClose);
            row["UpPrice"] = Text(product.UpPrice);
            row["DownPrice"] = Text(product.DownPrice);
            row["MarketType"] = Text(MarketType);
            row["MarketName"] = MarketName;
            row["NewPrice"] = Text(product.Price);
            row["Open"] = Text(product.Open);
            row["MaxPrice"] = Text(product.High);
            row["MinPrice"] = Text(product.Low);
            row["TotalAmount"] = Text(product.Amount);
            var book = state.Orders.Where(o => o.Code == product.Code && o.Open).ToList();
            Levels(row, "Buy", book.Where(o => o.Bs == Order.Buy).GroupBy(o => o.Price).OrderByDescending(level => level.Key));
            Levels(row, "Sell", book.Where(o => o.Bs == Order.Sell).GroupBy(o => o.Price).OrderBy(level => level.Key));
            return row;
        }

        private static void Levels(Dictionary<string, string> row, string side, IEnumerable<IGrouping<decimal, Order>> levels)
        {
            var best = levels.Take(5).ToList();
            for (var i = 0; i < 5; i++)
            {
                row[side + "Price" + (i + 1)] = Text(i < best.Count ? best[i].Key : 0);
                row[side + "Volume" + (i + 1)] = Text(i < best.Count ? best[i].Sum(o => o.Remaining) : 0);
            }
        }

        private static string Text(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// 商品的行情部分：价格精度、昨收与涨跌停价读自数据文件；当日开盘、最高、最低与成交金额由成交累计（替身的一次运行即一个交易日）
    /// </summary>
    public partial class Product
    {
        /// <summary>
        /// 价格的小数位数
        /// </summary>
        public int Decimals { get; set; }

        public decimal PrevClose { get; set; }

        public decimal UpPrice { get; set; }

        public decimal DownPrice { get; set; }

        [JsonIgnore] public decimal Open { get; private set; }

        [JsonIgnore] public decimal High { get; private set; }

        [JsonIgnore] public decimal Low { get; private set; }

        /// <summary>
        /// 当日成交金额
        /// </summary>
        [JsonIgnore] public decimal Amount { get; private set; }

        /// <summary>
        /// 一笔成交：最新价为成交价，当日第一笔定开盘价，更新最高、最低与成交金额
        /// </summary>
        public void Trade(decimal price, decimal balance)
        {
            if (Open == 0)
                Open = High = Low = price;
            Price = price;
            High = Math.Max(High, price);
            Low = Math.Min(Low, price);
            Amount += balance;
        }
    }
}
