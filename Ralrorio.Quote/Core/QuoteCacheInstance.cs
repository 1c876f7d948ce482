using System.Collections.Generic;
using System.Linq;
using Ralrorio.Base.Common;

namespace Ralrorio.Quote.Core
{
    /// <summary>
    /// 行情缓存：商品、市场与联动商品。缓存由行情连接填充；客户端不建立行情连接，所以它保持为空。
    /// </summary>
    public class QuoteCacheInstance
    {
        private static readonly QuoteCacheInstance instance = new QuoteCacheInstance();

        private readonly Dictionary<ushort, string> marketTypes = new Dictionary<ushort, string>();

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
        public Dictionary<string, Security> AllSecurities { get; } = new Dictionary<string, Security>();

        /// <summary>
        /// 各类别（如指数）启动时联动显示的商品。
        /// </summary>
        public Dictionary<ushort, List<Security>> InitLinkedSecurities { get; } = new Dictionary<ushort, List<Security>>();

        /// <summary>
        /// 市场类别，按行情服务器给出的顺序。
        /// </summary>
        public List<ushort> MarketTypeList
        {
            get { return marketTypes.Keys.ToList(); }
        }

        /// <summary>
        /// 按代码取商品，没有时为 null。
        /// </summary>
        public Security GetSecurity(string code)
        {
            Security security;
            return AllSecurities.TryGetValue(code, out security) ? security : null;
        }

        /// <summary>
        /// 市场类别的名称。
        /// </summary>
        public string GetMarketTypeName(ushort marketType)
        {
            return marketTypes[marketType];
        }

        /// <summary>
        /// 市场类别的快捷键：排名种类（如 6 为涨幅排名、8 为综合排名）后接该市场的序号（从 1 起）。
        /// </summary>
        /// <param name="marketType">市场类别</param>
        /// <param name="kind">排名种类</param>
        public string GetShortcutsByMarketType(ushort marketType, int kind)
        {
            return kind.ToString() + (MarketTypeList.IndexOf(marketType) + 1);
        }
    }
}
