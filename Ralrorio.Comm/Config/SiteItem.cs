/*
 * One address (name, host and port) of a server, with a connection flag that raises
 * PropertyChanged so bound views can show whether a session is connected to this site.
 */
using System.ComponentModel;

namespace Ralrorio.Comm.Config
{
    /// <summary>
    /// 站点：服务器的一个地址
    /// </summary>
    public class SiteItem : INotifyPropertyChanged
    {
        private bool _isConnected;

        public event PropertyChangedEventHandler PropertyChanged;

        public string SiteName { get; set; }

        public string Host { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// 会话是否连在此站点上，由会话在连接和断开时设置
        /// </summary>
        public bool IsConnected
        {
            get { return _isConnected; }
            set
            {
                // PropertyChanged is raised on every set, even when the value is unchanged;
                // Session sets this flag from its connect and read threads, so handlers run on
                // those threads.
                _isConnected = value;
                NotifyPropertyChanged("IsConnected");
            }
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            // SiteName "Main", Host "quote" and Port 9000 give "Main(quote:9000)".
            return SiteName + "(" + Host + ":" + Port + ")";
        }
    }
}
