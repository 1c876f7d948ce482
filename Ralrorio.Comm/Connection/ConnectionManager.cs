/*
 * Process-wide registry that keeps at most one Session per server name and builds sessions on
 * sites looked up in the site table. The table is loaded once, from ServerConfig.json in the
 * program directory, on first access. GetSession returns the stored session, moves it to another
 * site with ChangeSite, or creates and stores a new one, all under a lock on the session
 * dictionary. CreateUnmanagedSession uses the same site lookup but does not store its session. New
 * sessions are not connected until the caller calls Connect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralrorio.Comm.Config;

namespace Ralrorio.Comm.Connection
{
    /// <summary>
    /// 会话管理：按服务器名（会话名）保存会话，站点取自程序目录下的站点表
    /// </summary>
    public class ConnectionManager
    {
        /// <summary>
        /// 站点表文件名，在程序目录下
        /// </summary>
        public const string ConfigFileName = "ServerConfig.json";

        /// <summary>
        /// Lazy is thread-safe by default, so concurrent first calls build the instance and load
        /// the config only once.
        /// </summary>
        private static readonly Lazy<ConnectionManager> _instance = new Lazy<ConnectionManager>(() => new ConnectionManager());
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();

        private ConnectionManager()
        {
            Config = ServerConfig.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigFileName));
        }

        public static ConnectionManager Instance()
        {
            return _instance.Value;
        }

        public ServerConfig Config { get; }

        /// <summary>
        /// 取服务器 appName 的会话。siteName 为空或与会话的站点相同时返回已有的会话；
        /// 否则 create 为 true 时把会话建在该站点上（站点为空或未知时取该服务器的第一个站点），为 false 时返回 null。
        /// 站点表中没有该服务器时返回 null。
        /// </summary>
        public ISession GetSession(string appName, string siteName, bool create)
        {
            lock (_sessions)
            {
                _sessions.TryGetValue(appName, out var session);
                // An empty siteName accepts whatever site the session is on, and an existing
                // session is returned here even when create is false.
                if (session != null && (string.IsNullOrEmpty(siteName) || session.Client.SiteItem.SiteName == siteName))
                    return session;
                // With create false, a missing session or a site mismatch gives null and leaves
                // the stored session as it is.
                if (!create)
                    return null;
                // FindSite falls back to the server's first site, so an unknown siteName still
                // finds a site; null here means the server is missing or has no sites.
                var site = FindSite(appName, siteName);
                if (site == null)
                    return null;
                // Keeping the same Session object keeps its event subscriptions when the site
                // changes. The site check compares references: if the session is on the first site
                // and an unknown name is asked for, FindSite returns that same first site, so
                // ChangeSite is skipped and the connection stays.
                if (session == null)
                    _sessions[appName] = session = new Session(appName, site);
                else if (session.Client.SiteItem != site)
                    session.ChangeSite(site);
                return session;
            }
        }

        /// <summary>
        /// 新建一个不受管理的会话（不保存，不影响 GetSession），如测速用
        /// </summary>
        public ISession CreateUnmanagedSession(string appName, string siteName)
        {
            // Uses the same fallback to the first site; each call returns a new session that is
            // not tracked here, so the caller owns closing it.
            var site = FindSite(appName, siteName);
            return site == null ? null : new Session(appName, site);
        }

        private SiteItem FindSite(string serverName, string siteName)
        {
            var server = Config.Servers.FirstOrDefault(item => item.ServerName == serverName);
            if (server == null || server.Sites.Count == 0)
                return null;
            // Names are matched exactly and case-sensitively; an unmatched siteName, including
            // null, picks Sites[0].
            return server.Sites.FirstOrDefault(item => item.SiteName == siteName) ?? server.Sites[0];
        }
    }
}
