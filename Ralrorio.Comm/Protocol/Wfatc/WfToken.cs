/*
 * Holds two token strings and converts them to and from the JSON kept in a unit's SenderId, using
 * Newtonsoft's default settings in both directions.
 */
using Newtonsoft.Json;

namespace Ralrorio.Comm.Protocol.Wfatc
{
    /// <summary>
    /// 交易请求的令牌：CtrlToken 为请求方，UserToken 为账户；以 JSON 放在 SenderId 中
    /// </summary>
    public class WfToken
    {
        public string CtrlToken { get; set; }

        public string UserToken { get; set; }

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static WfToken FromJson(string json)
        {
            return JsonConvert.DeserializeObject<WfToken>(json);
        }
    }
}
