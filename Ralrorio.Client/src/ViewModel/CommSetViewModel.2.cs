/*
 * Lists every site of every configured server from ConnectionManager as bindable rows and offers
 * commands to connect, disconnect and test speed per site. The constructor copies each SiteItem
 * into a SiteItemViewModel and keeps the copy in step with later changes by reflection. Connect
 * gets a session from the manager and hands it to the quote, quote-sp, trade or common layer
 * chosen by server name, then records the site as that kind's default in settings. TestSpeed opens
 * a separate unmanaged session for every row, times how long it takes to open, writes a rating
 * into RoundtripTime and closes it again.
 */
using System.Diagnostics;
using System.Threading;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Ralrorio.Comm;
using Ralrorio.Comm.Config;
using Ralrorio.Comm.Connection;
using Ralrorio.Quote.Core;
using Ralrorio.Quote.ViewModel;
using System.Collections.ObjectModel;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;

namespace Ralrorio.Client.ViewModel
{   
    public class CommSetViewModel : ViewModelBase
    {
        #region Fields
        private ObservableCollection<SiteItemViewModel> _siteItems;
        #endregion Fields

        #region Properties
        public ObservableCollection<SiteItemViewModel> SiteItems
        {
            get
            {
                return _siteItems;
            }
            set
            {
                _siteItems = value;
            }
        }
        #endregion Properties

        #region Constructors
        public CommSetViewModel()
        {
            _siteItems = new ObservableCollection<SiteItemViewModel>();
            // Servers and each server's Sites may be null; either case simply adds no rows,
            // leaving an empty list.
            ServerConfig config = ConnectionManager.Instance().Config;
            if (config.Servers != null)
            {
                foreach (ServerItem server in config.Servers)
                {
                    if (server.Sites != null)
                    {
                        foreach (SiteItem siteItem in server.Sites)
                        {
                            // RoundtripTime starts empty, so no rating shows until TestSpeed has
                            // run for this row.
                            SiteItemViewModel viewSiteItem = new SiteItemViewModel() { 
                                ServerName = server.ServerName,
                                SiteName = siteItem.SiteName, 
                                Host = siteItem.Host, 
                                Port = siteItem.Port,
                                IsConnected = siteItem.IsConnected,
                                RoundtripTime = string.Empty,
                            };
                            //界面绑定的是一个新的viewSiteItem对象，因此需要在ConnectionManager中原始中的siteItem发生改变时通知viewSiteItem
                            siteItem.PropertyChanged += (sender, e) =>
                                {
                                    // The changed property is copied by name from the original
                                    // item to the copy; this works because SiteItemViewModel
                                    // derives from SiteItem and so has every property SiteItem can
                                    // report. The handler keeps the copy reachable from the
                                    // original item.
                                    var val = sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                                    viewSiteItem.GetType().GetProperty(e.PropertyName).SetValue(viewSiteItem, val, null);
                                };
                            this.SiteItems.Add(viewSiteItem);
                        }
                    }
                }
            }
        }
        #endregion Constructors

        #region Commands
        public ICommand Connect
        {
            get
            {
                return new RelayCommand<object>(
                    item => 
                    {
                        if (item != null)
                        {
                            // ServerName and SiteName are read by reflection, so any bound object
                            // exposing those two string properties can be passed as the parameter.
                            string serverName = (string)item.GetType().GetProperty("ServerName").GetValue(item, null);
                            string siteName = (string)item.GetType().GetProperty("SiteName").GetValue(item, null);
                            // Connect passes true as the third argument, while DisConnect passes
                            // false for the same lookup.
                            ISession cur = ConnectionManager.Instance().GetSession(serverName, siteName, true);
                            if (cur != null)
                            {
                                // A server name matching none of the four known names still gets
                                // its session, but it is not handed to any layer and no default
                                // site is stored.
                                if (serverName == "RES_SERVER_QUOTE")
                                {
                                    QuoteComm.Instance().InitQuote(cur);
                                    Ralrorio.Base.Properties.Settings.Default.DefaultQuoteSite = siteName;
                                }
                                else if (serverName == "RES_SERVER_SP")
                                {
                                    QuoteComm.Instance().InitQuoteSp(cur);
                                    Ralrorio.Base.Properties.Settings.Default.DefaultQuoteSpSite = siteName;
                                }
                                else if (serverName == "RES_SERVER_TRADE")
                                {
                                    CoreComm.Instance().InitTrade(cur);
                                    Ralrorio.Base.Properties.Settings.Default.DefaultTradeSite = siteName;
                                }
                                else if (serverName == "RES_SERVER_COMMON")
                                {
                                    CoreComm.Instance().InitCommon(cur);
                                    Ralrorio.Base.Properties.Settings.Default.DefaultCommonSite = siteName;
                                }
                            }
                        }
                    }
                );
            }
        }
        public ICommand DisConnect
        {
            get
            {
                return new RelayCommand<object>(
                    item =>
                    {
                        if (item != null)
                        {
                            string serverName = (string)item.GetType().GetProperty("ServerName").GetValue(item, null);
                            string siteName = (string)item.GetType().GetProperty("SiteName").GetValue(item, null);
                            ISession cur = ConnectionManager.Instance().GetSession(serverName, siteName, false);
                            if (cur != null)
                            {
                                // Closing happens only when the manager returns a session; a null
                                // result leaves things as they are.
                                cur.Close();
                            }
                        }
                    }
                );
            }
        }
        public System.Windows.Input.ICommand TestSpeed 
        {
            get
            {
                return new RelayCommand(() => 
                {
                    // Every row is tested, each with its own session from CreateUnmanagedSession
                    // rather than the GetSession lookup used by Connect and DisConnect.
                    foreach (SiteItemViewModel item in this.SiteItems)
                    {
                        string serverName = (string)item.GetType().GetProperty("ServerName").GetValue(item, null);
                        string siteName = (string)item.GetType().GetProperty("SiteName").GetValue(item, null);
                        ISession session = ConnectionManager.Instance().CreateUnmanagedSession(serverName, siteName);
                        if (session != null)
                        {
                            //这里不自动重连
                            ((Session)session).SiteItem = null;
                            // The stopwatch is captured by the handlers below; it starts just
                            // before Connect, so the elapsed time covers the span from Connect
                            // until Opened or ConnectTimeout stops it.
                            Stopwatch sw = new Stopwatch();
                            session.Opened += (s, args) =>
                            {
                                sw.Stop();
                                NetClient client = s as NetClient;
                                if (client != null)
                                {
                                    // Secure connections are given looser limits: with SSL, up to
                                    // 750 ms is fine, up to 1500 ms average and above that bad;
                                    // without SSL the limits are 250 ms and 500 ms. For example,
                                    // 300 ms rates as average without SSL but fine with it. If the
                                    // sender is not a NetClient, no rating is written.
                                    if (client.IsSslEnabled)
                                    {
                                        if (sw.ElapsedMilliseconds <= 750)
                                        {
                                            item.RoundtripTime = CoreResource.GetString("Resource_Comm_FineConnection");
                                        }
                                        else if (sw.ElapsedMilliseconds > 750 && sw.ElapsedMilliseconds <= 1500)
                                        {
                                            item.RoundtripTime = CoreResource.GetString("Resource_Comm_AverageConnection");
                                        }
                                        else
                                        {
                                            item.RoundtripTime = CoreResource.GetString("Resource_Comm_BadConnection");
                                        }
                                    }
                                    else
                                    {
                                        if (sw.ElapsedMilliseconds <= 250)
                                        {
                                            item.RoundtripTime = CoreResource.GetString("Resource_Comm_FineConnection");
                                        }
                                        else if (sw.ElapsedMilliseconds > 250 && sw.ElapsedMilliseconds <= 500)
                                        {
                                            item.RoundtripTime = CoreResource.GetString("Resource_Comm_AverageConnection");
                                        }
                                        else
                                        {
                                            item.RoundtripTime = CoreResource.GetString("Resource_Comm_BadConnection");
                                        }
                                    }
                                }
                            };
                            // On timeout the row shows the timeout text and the test session is
                            // closed after a 10 ms pause.
                            session.ConnectTimeout += (s, args) => 
                            {
                                //这里也要关闭，不然可能最后才连接成功，导致图标不对。
                                sw.Stop();
                                item.RoundtripTime = CoreResource.GetString("Resource_Comm_TimeoutConnection");
                                Thread.Sleep(10);
                                session.Close();
                            };
                            // Once Created fires, the test session is closed after a 10 ms pause,
                            // so a test connection is not kept open.
                            session.Created += (s, args) =>
                                {
                                    Thread.Sleep(10);
                                    session.Close();
                                };
                            sw.Start();
                            session.Connect();
                        }
                    }
                });
            }
        }
        #endregion Commands
    }

    /// <summary>
    /// A SiteItem copy for display that adds the owning server's name and the text result of the
    /// last speed test.
    /// </summary>
    public class SiteItemViewModel : SiteItem
    {
        #region Fields
        private string _roundtripTime;
        #endregion Fields

        #region Properties
        public string ServerName { get; set; }
        public string RoundtripTime
        {
            get
            {
                return _roundtripTime;
            }
            set
            {
                // Assigning the same text again raises no notification, so repeated test results
                // with the same rating do not refresh the binding.
                if (_roundtripTime != value)
                {
                    _roundtripTime = value;
                    NotifyPropertyChanged("RoundtripTime");
                }
            }
        }
        #endregion Properties

        #region Constructors
        public SiteItemViewModel()
        {
        }
        #endregion Constructors
    }
}
