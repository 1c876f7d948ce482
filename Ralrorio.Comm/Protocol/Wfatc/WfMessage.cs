using System.Collections.Generic;

namespace Ralrorio.Comm.Protocol.Wfatc
{
    /// <summary>
    /// 一条消息：系统号（100 交易，101 公共）、错误号与若干消息单元
    /// </summary>
    public class WfMessage
    {
        public int SystemNo { get; set; }

        public int ErrorNo { get; set; }

        public string ErrorInfo { get; set; }

        public List<WfMessageUnit> MessageUnits { get; set; } = new List<WfMessageUnit>();
    }

    /// <summary>
    /// 消息单元：一个功能号的请求或应答
    /// </summary>
    public class WfMessageUnit
    {
        public string FuncNo { get; set; }

        /// <summary>
        /// 请求方标识：交易请求为 WfToken 的 JSON，应答原样带回
        /// </summary>
        public string SenderId { get; set; }

        public int ReturnCode { get; set; }

        public int ErrorNo { get; set; }

        public string ErrorInfo { get; set; }

        /// <summary>
        /// 发送时为 TradeData 或 Dictionary&lt;string, object&gt;；收到的都是 TradeData
        /// </summary>
        public object Data { get; set; }
    }
}
