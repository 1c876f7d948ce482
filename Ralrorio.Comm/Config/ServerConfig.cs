/*
 * Model of the server and site table, read from JSON with Newtonsoft.Json; each server has a name
 * that is also its session name, plus an ordered list of sites.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Ralrorio.Comm.Config
{
    /// <summary>
    /// 站点表：各服务器及其站点，读自 JSON 文件（见 ConnectionManager.ConfigFileName）
    /// </summary>
    public class ServerConfig
    {
        /// <summary>
        /// Starts as an empty list, so JSON without a Servers entry, or a missing file, still gives
        /// a usable empty collection; Sites below follows the same rule.
        /// </summary>
        public List<ServerItem> Servers { get; set; } = new List<ServerItem>();

        /// <summary>
        /// 读取站点表；文件不存在时为空表
        /// </summary>
        public static ServerConfig Load(string path)
        {
            return File.Exists(path) ? JsonConvert.DeserializeObject<ServerConfig>(File.ReadAllText(path)) : new ServerConfig();
        }
    }

    /// <summary>
    /// 服务器：ServerName 即会话名（ConnectionManager.GetSession 的 appName）
    /// </summary>
    public class ServerItem
    {
        public string ServerName { get; set; }

        public List<SiteItem> Sites { get; set; } = new List<SiteItem>();
    }
}
