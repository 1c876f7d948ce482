/*
 * Carries one connection status change: a ConnType naming which link changed (ConnTrade,
 * ConnCommon, ConnQuote or ConnQuoteSp) and the ConnStatus it moved to, Connected or DisConnected.
 */
namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 连接类型
    /// </summary>
    public enum ConnType
    {
        ConnTrade,
        ConnCommon,
        ConnQuote,
        ConnQuoteSp
    }

    /// <summary>
    /// 连接状态
    /// </summary>
    public enum ConnStatus
    {
        Connected,
        DisConnected
    }

    /// <summary>
    /// ConnStatusChange 消息的数据：哪一类连接变成了什么状态
    /// </summary>
    public class ConnStatusField
    {
        public ConnType ConnTypeValue { get; set; }

        public ConnStatus ConnStatusValue { get; set; }
    }
}
