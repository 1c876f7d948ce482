/*
 * Holds one record of stock, client and amount values as plain string properties, filled from a
 * string-to-string field dictionary. The constructor passes the dictionary to Update, which copies
 * ten known keys into properties and stores an empty string for any absent key. The class raises
 * no change notifications.
 */
using System;
using System.Collections.Generic;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 可解冻的积分记录
    /// </summary>
    public class ScoreUnfreezeModel
    {

        /// <summary>
        /// 序号
        /// </summary>
        public string Index { get; set; }

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; }

         /// <summary>
        /// 名称
        /// </summary>
        public string StockName { get; set; }

         /// <summary>
        /// 资金账户
        /// </summary>
        public string ClientAccount { get; set; }
         /// <summary>
        /// 客户姓名
        /// </summary>
        public string ClientName { get; set; }
         /// <summary>
        /// 总数量
        /// </summary>
        public string TotalAmount { get; set; }

         /// <summary>
        /// 已使用数量（普通股）
        /// </summary>
        public string NormalFrozenAmount { get; set; }

         /// <summary>
        /// 已使用数量（股息股）
        /// </summary>
        public string ShareFrozenAmount { get; set; }

        /// <summary>
        /// 可使用数量（普通股）
        /// </summary>
        public string NormalUnfrozenAmount { get; set; }

        /// <summary>
        /// 可使用数量（股息股）
        /// </summary>
        public string ShareUnfrozenAmount { get; set; }

        /// <summary>
        /// 剩余积分量
        /// </summary>
        public string LeftIntegralValue { get; set; }


         /// <summary>
        /// 根据字段字典构造可解冻的积分记录
        /// </summary>
        /// <param name="dictionary"> 积分记录的字段字典 </param>
        public ScoreUnfreezeModel(Dictionary<string, string> dictionary)
        {
            // Passing a null dictionary makes the first ContainsKey call in Update throw
            // NullReferenceException.
            Update(dictionary);
        }

        /// <summary>
        /// Each call overwrites all ten mapped properties, so a key missing from a later dictionary
        /// clears that property to "" instead of keeping its old value. For example,
        /// {"stockCode":"123"} gives StockCode "123" and "" for the other nine. Index is never set
        /// here and stays null unless assigned directly.
        /// </summary>
        public void Update(Dictionary<string, string> dictionary)
        {
            // Only the two stock keys are camelCase, and the rest are PascalCase. Lookups use the
            // dictionary's own comparer, so with the default ordinal comparer a source keyed
            // "StockCode" yields "".
            StockCode = dictionary.ContainsKey("stockCode") ? dictionary["stockCode"] : "";
            StockName = dictionary.ContainsKey("stockName") ? dictionary["stockName"] : "";

            ClientAccount = dictionary.ContainsKey("ClientAccount") ? dictionary["ClientAccount"] : "";
            ClientName = dictionary.ContainsKey("ClientName") ? dictionary["ClientName"] : "";
            TotalAmount = dictionary.ContainsKey("TotalAmount") ? dictionary["TotalAmount"] : "";

            // The frozen and unfrozen amounts are copied as text. Nothing checks that they add up
            // to TotalAmount or agree with LeftIntegralValue.
            NormalFrozenAmount = dictionary.ContainsKey("NormalFrozenAmount") ? dictionary["NormalFrozenAmount"] : "";
            ShareFrozenAmount = dictionary.ContainsKey("ShareFrozenAmount") ? dictionary["ShareFrozenAmount"] : "";
            NormalUnfrozenAmount = dictionary.ContainsKey("NormalUnfrozenAmount") ? dictionary["NormalUnfrozenAmount"] : "";
            ShareUnfrozenAmount = dictionary.ContainsKey("ShareUnfrozenAmount") ? dictionary["ShareUnfrozenAmount"] : "";
            LeftIntegralValue = dictionary.ContainsKey("LeftIntegralValue") ? dictionary["LeftIntegralValue"] : "";
        }
    }
}
