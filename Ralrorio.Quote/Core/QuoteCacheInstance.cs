/*
 * Shared cache of products by code and of market types with their names, read by the quote views.
 * Update replaces both dictionaries when the connection receives a product list, swapping
 * references rather than editing them.
 */
using System.Collections.Generic;
using System.Linq;
using Ralrorio.Base.Common;

namespace Ralrorio.Quote.Core
{
    /// <summary>
    /// 行情缓存：商品与市场。由行情连接（QuoteComm）收到商品列表时整体换新，商品的当前行情随推送更新。
    /// </summary>
    public class QuoteCacheInstance
    {
        private static readonly QuoteCacheInstance instance = new QuoteCacheInstance();

        private Dictionary<ushort, string> marketTypes = new Dictionary<ushort, string>();

        /// <summary>
        /// 获取唯一实例。
        /// </summary>
        public static QuoteCacheInstance Instance()
        {
            return instance;
        }

        /// <summary>
        /// 全部商品，按代码。
        /// </summary>
        public Dictionary<string, Security> AllSecurities { get; private set; } = new Dictionary<string, Security>();

        /// <summary>
        /// 市场类别，按行情服务器给出的顺序。
        /// </summary>
        public List<ushort> MarketTypeList
        {
            // Each read builds a new list from the keys, so GetShortcutsByMarketType copies it on
            // every call.
            get { return marketTypes.Keys.ToList(); }
        }

        /// <summary>
        /// 按代码取商品，没有时为 null。
        /// </summary>
        public Security GetSecurity(string code)
        {
            Security security;
            // A null code makes TryGetValue throw ArgumentNullException instead of returning null.
            return AllSecurities.TryGetValue(code, out security) ? security : null;
        }

        /// <summary>
        /// 市场类别的名称。
        /// </summary>
        public string GetMarketTypeName(ushort marketType)
        {
            // Uses the indexer, so an unknown market type throws KeyNotFoundException instead of
            // returning null as GetSecurity does.
            return marketTypes[marketType];
        }

        /// <summary>
        /// 市场类别的快捷键：排名种类（如 6 为涨幅排名、8 为综合排名）后接该市场的序号（从 1 起）。
        /// </summary>
        /// <param name="marketType">市场类别</param>
        /// <param name="kind">排名种类</param>
        public string GetShortcutsByMarketType(ushort marketType, int kind)
        {
            // Example: kind 6 and a market at index 1 of MarketTypeList give "62". A market type
            // not in the list gives IndexOf -1, so the suffix is 0, as in "60".
            return kind.ToString() + (MarketTypeList.IndexOf(marketType) + 1);
        }

        /// <summary>
        /// 换上新的商品与市场（各换一个新字典，读者看到的总是完整的一份）。
        /// </summary>
        internal void Update(Dictionary<string, Security> securities, Dictionary<ushort, string> markets)
        {
            AllSecurities = securities;
            marketTypes = markets;
        }
    }
}
