/*
 * Holds a unit's payload as a list of string-to-string rows plus a string map; both start empty,
 * and BuildTable appends rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Ralrorio.Comm.Protocol.Wfatc
{
    /// <summary>
    /// 消息单元的数据：字段表（每行一个字典）与附加信息
    /// </summary>
    public class TradeData
    {
        public List<Dictionary<string, string>> Table { get; set; } = new List<Dictionary<string, string>>();

        public Dictionary<string, string> OtherInfos { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// 把字段作为一行加入表，值转为字符串（null 为空串）
        /// </summary>
        public void BuildTable(Dictionary<string, object> map)
        {
            // Each call adds exactly one row, e.g. {"Price": 1.5, "Qty": 10} becomes
            // {"Price":"1.5","Qty":"10"}; the invariant culture keeps the decimal point whatever
            // the machine's locale.
            Table.Add(map.ToDictionary(field => field.Key, field => Convert.ToString(field.Value, CultureInfo.InvariantCulture)));
        }
    }
}
