/*
 * Builds one row per site under every configured server and keeps each row in step with its config
 * site by copying changed properties through reflection. Connect gets a session for a row, hands
 * it to the matching quote, quote-sp, trading or common component, and records the site as that
 * type's default in settings. DisConnect closes the session it looks up. TestSpeed opens a
 * short-lived unmanaged session to every site and grades how long it takes to open.
 */
namespace Ralrorio.Client.ViewModel
{
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using Ralrorio.Client.Core;
    using Ralrorio.Comm;
    using Ralrorio.Comm.Connection;
    using CoreResource = Ralrorio.Base.Core.CoreResource;

    public class CommSetViewModel : ViewModelBase
    {
        #region Fields

        private ObservableCollection<SiteItemViewModel> _siteItems;

        #endregion

        #region Constructors

        public CommSetViewModel()
        {
            _siteItems = new ObservableCollection<SiteItemViewModel>();

            // The cast assumes the manager's Config is a ServerConfig. A null Servers or Sites
            // list is skipped, so the list can end up empty.
            Ralrorio.Comm.Config.ServerConfig serverConfig = (Ralrorio.Comm.Config.ServerConfig)ConnectionManager.Instance().Config;
            if (serverConfig.Servers != null)
            {
                foreach (Ralrorio.Comm.Config.ServerItem serverItem in serverConfig.Servers)
                {
                    if (serverItem.Sites != null)
                    {
                        foreach (Ralrorio.Comm.Config.SiteItem siteItem in serverItem.Sites)
                        {
                            SiteItemViewModel viewSiteItem = new SiteItemViewModel
                            {
                                ServerName = serverItem.ServerName,
                                SiteName = siteItem.SiteName,
                                Host = siteItem.Host,
                                Port = siteItem.Port,
                                IsConnected = siteItem.IsConnected,
                                RoundtripTime = "",
                            };
                            
                            // Each handler copies the changed property, by name, from the config
                            // site onto its own row. This works because SiteItemViewModel derives
                            // from SiteItem, so every SiteItem property also exists on the row.
                            siteItem.PropertyChanged += (sender, e) => 
                            { 
                                var value = sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null);
                                viewSiteItem.GetType().GetProperty(e.PropertyName).SetValue(viewSiteItem, value, null); 
                            };
                            _siteItems.Add(viewSiteItem);
                        }
                    }
                }
            }
        }

        #endregion

        #region Public Properties

        public ObservableCollection<SiteItemViewModel> SiteItems
        {
            get { return _siteItems; }
            set { _siteItems = value; }
        }

        public ICommand Connect
        {
            get
            {
                return new RelayCommand<object>(
                    item =>
                    {
                        // The parameter is read through reflection, so any object with string
                        // ServerName and SiteName properties works. A null parameter does nothing.
                        if (item != null)
                        {
                            string serverName = (string)item.GetType().GetProperty("ServerName").GetValue(item, null);
                            string siteName = (string)item.GetType().GetProperty("SiteName").GetValue(item, null);
                            ISession session;
                            // Connect passes true as the third argument, and DisConnect passes
                            // false to the same call.
                            session = ConnectionManager.Instance().GetSession(serverName, siteName, true);
                            if (session != null)
                            {
                                // The server name is matched against the Constant.ServerType
                                // values. For example, a QUOTE session goes to InitQuote and its
                                // site is stored in DefaultQuoteSite. A name that matches no case
                                // gets a session, but no component is initialised and no default
                                // is stored.
                                switch (serverName)
                                {
                                    case Constant.ServerType.QUOTE:
                                        Ralrorio.Quote.Core.QuoteComm.Instance().InitQuote(session);
                                        Ralrorio.Base.Properties.Settings.Default.DefaultQuoteSite = siteName;
                                        break;

                                    case Constant.ServerType.QUOTE_SP:
                                        Ralrorio.Quote.Core.QuoteComm.Instance().InitQuoteSp(session);
                                        Ralrorio.Base.Properties.Settings.Default.DefaultQuoteSpSite = siteName;
                                        break;

                                    case Constant.ServerType.TRADING:
                                        CoreComm.Instance().InitTrade(session);
                                        Ralrorio.Base.Properties.Settings.Default.DefaultTradeSite = siteName;
                                        break;

                                    case Constant.ServerType.COMMON:
                                        CoreComm.Instance().InitCommon(session);
                                        Ralrorio.Base.Properties.Settings.Default.DefaultCommonSite = siteName;
                                        break;
                                }
                            }
                        }
                    });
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
                            ISession session;
                            session = ConnectionManager.Instance().GetSession(serverName, siteName, false);
                            // A null session means there is nothing to close.
                            if (session != null)
                            {
                                session.Close();
                            }
                        }
                    });
            }
        }

        public ICommand TestSpeed
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // Each row gets its own session and stopwatch. The handlers below capture that
                    // iteration's item, ses and sw, so results land on the right row.
                    foreach (var item in SiteItems)
                    {
                        string serverName = (string)item.GetType().GetProperty("ServerName").GetValue(item, null);
                        string siteName = (string)item.GetType().GetProperty("SiteName").GetValue(item, null);

                        // A null session skips the row, leaving its RoundtripTime unchanged.
                        var ses  = ConnectionManager.Instance().CreateUnmanagedSession(serverName, siteName);
                        if (ses != null)
                        {
                            ((Session)ses).SiteItem = null;
                            var sw = new System.Diagnostics.Stopwatch();

                            // Stopping the watch on Opened measures the time from Connect to open.
                            // SSL connections get looser limits: 750 ms and 1500 ms, against 250
                            // ms and 500 ms for plain ones. For example, 600 ms grades Excellent
                            // over SSL but Poor without it. If the sender is not a NetClient, the
                            // watch stops but no grade is written.
                            ses.Opened += (s, args) =>
                            {
                                sw.Stop();
                                NetClient client = s as NetClient;
                                if (client != null)
                                {
                                    if (client.IsSslEnabled)
                                    {
                                        if (sw.ElapsedMilliseconds <= 750)
                                        {
                                            item.RoundtripTime = CoreResource.GetString("CommSet.TestSpeed.Excellent");
                                        }
                                        else
                                            if (sw.ElapsedMilliseconds > 750 && sw.ElapsedMilliseconds <= 1500)
                                            {
                                                item.RoundtripTime = CoreResource.GetString("CommSet.TestSpeed.Common");
                                            }
                                            else
                                            {
                                                item.RoundtripTime = CoreResource.GetString("CommSet.TestSpeed.Poor");
                                            }
                                    }
                                    else
                                    {
                                        if (sw.ElapsedMilliseconds <= 250)
                                        {
                                            item.RoundtripTime = CoreResource.GetString("CommSet.TestSpeed.Excellent");
                                        }
                                        else
                                            if (sw.ElapsedMilliseconds > 250 && sw.ElapsedMilliseconds <= 500)
                                            {
                                                item.RoundtripTime = CoreResource.GetString("CommSet.TestSpeed.Common");
                                            }
                                            else
                                            {
                                                item.RoundtripTime = CoreResource.GetString("CommSet.TestSpeed.Poor");
                                            }
                                    }

                                }
                            };

                            // After a 10 ms pause the test session is closed, so it does not stay
                            // open. The sleep blocks whichever thread raises Created.
                            ses.Created += (s, args) =>
                            {
                                System.Threading.Thread.Sleep(10);
                                ses.Close();
                            };

                            // On a timeout the row shows the timeout text instead of a grade, and
                            // the session is closed after the same 10 ms pause.
                            ses.ConnectTimeout += (s, args) =>
                            {
                                sw.Stop();
                                item.RoundtripTime = Ralrorio.Base.Core.CoreResource.GetString("CommSet.TestSpeed.ConnectTimeout");
                                System.Threading.Thread.Sleep(10);
                                ses.Close();
                            };

                            // All handlers are attached before the watch starts and Connect is
                            // called, so events raised during Connect are caught. The timing
                            // covers only the connect.
                            sw.Start();
                            ses.Connect();
                        }
                    }
                });
            }
        }

        #endregion
    }
}
