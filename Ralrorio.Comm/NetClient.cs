using Ralrorio.Comm.Config;

namespace Ralrorio.Comm
{
    /// <summary>
    /// 会话的连接端，作为会话事件的 sender：连的是哪个服务器的哪个站点
    /// </summary>
    public class NetClient
    {
        public NetClient(string serverName, SiteItem siteItem)
        {
            ServerName = serverName;
            SiteItem = siteItem;
        }

        public string ServerName { get; }

        public SiteItem SiteItem { get; }

        /// <summary>
        /// 本库以明文 TCP 收发，不用 SSL
        /// </summary>
        public bool IsSslEnabled => false;
    }
}
