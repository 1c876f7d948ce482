// 线路格式：每条 WfMessage 是一行 UTF-8 JSON，以 '\n' 结尾，两个方向相同：
// {"SystemNo":100,"ErrorNo":0,"ErrorInfo":null,"MessageUnits":[{"FuncNo":"..","SenderId":"..","ReturnCode":0,
//   "ErrorNo":0,"ErrorInfo":null,"Data":{"Table":[{"字段":"值"}],"OtherInfos":{"键":"值"}}}]}
// 发送时单元的 Data 可为 TradeData，或 Dictionary<string, object>（写成表的一行）；读回的 Data 都是 TradeData。
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ralrorio.Comm.Protocol.Wfatc;

namespace Ralrorio.Comm.Message
{
    /// <summary>
    /// WfMessage 与一行 JSON 的互转（客户端会话与替身服务器共用）
    /// </summary>
    public static class WfMessageCodec
    {
        // 表中的值一律按字符串读，不把像日期的串转成日期
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        /// <summary>
        /// 写成一行 JSON（不含换行符）
        /// </summary>
        public static string Write(WfMessage message)
        {
            // The whole message is serialized first so top-level and unit fields get Newtonsoft's
            // default names; each unit's Data is then replaced below.
            var json = JObject.FromObject(message);
            var units = (JArray)json["MessageUnits"];
            for (var i = 0; i < units.Count; i++)
            {
                // The JSON array keeps the order of MessageUnits, so index i names the same unit
                // in both. Data goes on the wire as a TradeData object: a Dictionary becomes a
                // one-row Table, and any other value an empty Table with empty OtherInfos.
                units[i]["Data"] = JObject.FromObject(AsTradeData(message.MessageUnits[i].Data));
            }
            return json.ToString(Formatting.None);
        }

        /// <summary>
        /// 从一行 JSON 读回，每个单元的 Data 为 TradeData
        /// </summary>
        public static WfMessage Read(string line)
        {
            var message = JsonConvert.DeserializeObject<WfMessage>(line, Settings);
            foreach (var unit in message.MessageUnits)
            {
                // With Data typed object, Newtonsoft leaves a JSON object as a JObject, which is
                // turned into TradeData here; a missing, null or non-object Data becomes an empty
                // TradeData, so readers can always cast Data.
                unit.Data = (unit.Data as JObject)?.ToObject<TradeData>() ?? new TradeData();
            }
            return message;
        }

        /// <summary>
        /// A TradeData is passed through as is; null or any other type yields a new TradeData,
        /// filled with one row only for a Dictionary.
        /// </summary>
        private static TradeData AsTradeData(object data)
        {
            var tradeData = data as TradeData;
            if (tradeData == null)
            {
                tradeData = new TradeData();
                if (data is Dictionary<string, object> map)
                    tradeData.BuildTable(map);
            }
            return tradeData;
        }
    }
}
