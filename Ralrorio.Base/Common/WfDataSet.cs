/*
 * Turns a received WfMessageUnit into the WfDataSet that views read their answer from.
 * GetWfDataSet copies the status fields, takes rows and extra fields from the unit's TradeData,
 * and rebuilds the request token from SenderId. GetWfInfoDataSet runs it first, then replaces Data
 * with a typed view of the rows, or of OtherInfos when there are no rows.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Ralrorio.Comm.Protocol.Wfatc;

namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 应答数据集：由通讯层收到的一个消息单元构造，交给各界面的应答处理
    /// </summary>
    public class WfDataSet
    {
        /// <summary>
        /// 功能号，与请求所发的功能号相同
        /// </summary>
        public string FuncNo { get; set; }

        /// <summary>
        /// 返回码，0 为成功
        /// </summary>
        public int ReturnCode { get; set; }

        public string ErrorNo { get; set; }

        public string ErrorInfo { get; set; }

        /// <summary>
        /// 数据行
        /// </summary>
        public List<Dictionary<string, string>> Value { get; set; }

        /// <summary>
        /// 交易应答为单元的原始数据；公共应答见 GetWfInfoDataSet
        /// </summary>
        public object Data { get; set; }

        public Dictionary<string, string> OtherInfos { get; set; }

        /// <summary>
        /// 请求时的令牌（CtrlToken 为请求方，UserToken 为账户），由应答的 SenderId 带回
        /// </summary>
        public WfToken Token { get; set; }

        /// <summary>
        /// 交易应答
        /// </summary>
        public static WfDataSet GetWfDataSet(WfMessageUnit unit)
        {
            // Data that is not TradeData, including null, falls back to a new TradeData, so Table
            // and OtherInfos can be read without a null check. The Data property still keeps the
            // original object.
            var data = unit.Data as TradeData ?? new TradeData();
            // An empty or missing SenderId leaves Token null, so handlers must check it before
            // reading CtrlToken or UserToken.
            return new WfDataSet
            {
                FuncNo = unit.FuncNo,
                ReturnCode = unit.ReturnCode,
                ErrorNo = unit.ErrorNo.ToString(),
                ErrorInfo = unit.ErrorInfo,
                Value = data.Table,
                Data = unit.Data,
                OtherInfos = data.OtherInfos,
                Token = string.IsNullOrEmpty(unit.SenderId) ? null : WfToken.FromJson(unit.SenderId)
            };
        }

        /// <summary>
        /// 公共应答：Data 为信息，有数据行时是各行的列表（List&lt;object&gt;，每行一个 Dictionary&lt;string, object&gt;），
        /// 否则是 OtherInfos 的字典；整数值为 Int64，其余为字符串
        /// </summary>
        public static WfDataSet GetWfInfoDataSet(WfMessageUnit unit)
        {
            var dataset = GetWfDataSet(unit);
            dataset.Data = dataset.Value.Count > 0
                ? (object)dataset.Value.Select(row => (object)ToInfo(row)).ToList()
                : ToInfo(dataset.OtherInfos);
            return dataset;
        }

        private static Dictionary<string, object> ToInfo(Dictionary<string, string> row)
        {
            // For example, "120" becomes 120L and "12.5" stays a string, but "007" becomes 7L, so
            // codes with leading zeros lose them.
            return row.ToDictionary(field => field.Key, field => long.TryParse(field.Value, out long number) ? (object)number : field.Value);
        }

        public override string ToString()
        {
            // Serializes every public property, Data and Token included.
            return JsonConvert.SerializeObject(this);
        }
    }
}
