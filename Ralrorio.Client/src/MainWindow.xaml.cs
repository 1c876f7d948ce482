/*
 * Builds the main trading window and then routes control messages to the trade panel, the order
 * windows, the status bar and the quote area. Construction reports each startup stage through a
 * progress delegate while it upgrades and loads settings, starts the quote and core connections
 * and prepares indicators. Messages come in on two channels: MessageCenter calls HandleMessage and
 * the MvvmLight Messenger calls MessageHandler, and both run their switch on the UI thread.
 * Handlers share state held in CoreCache (CurrentUserInfo, UserInfoList, AccountList) and the view
 * model's ShowTrade flag, which shows or hides the trade panel. The crowdfunding board is tied to
 * the user info it was built for, and closing the window asks for confirmation before saving
 * settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interactivity;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using MahApps.Metro.Behaviours;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Window;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.View;
using Ralrorio.Client.View.Log;
using Ralrorio.Client.View.Menu;
using Ralrorio.Client.View.OrderSp;
using Ralrorio.Client.View.Other;
using Ralrorio.Comm.Config;
using Ralrorio.Comm.Connection;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Indicator.Core;
using Ralrorio.Quote.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.View.Info;
using Ralrorio.Client.View.Status;


namespace Ralrorio.Client
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : BorderlessWindow, IMessageHandler
    {
        /// <summary>
        /// Drives the status bar clock once a ServerTime message arrives; a new one replaces the
        /// old on each such message.
        /// </summary>
        private System.Windows.Forms.Timer _timer;
        /// <summary>
        /// Template part "UIMenu", looked up in OnApplyTemplate; SetTopMenu and SendQuoteMarketList
        /// messages write menus through it.
        /// </summary>
        private TopMenu _topMenu;
        /// <summary>
        /// Single crowdfunding board reused by ShowCrowdFundingQuote until the user info it was
        /// built for changes.
        /// </summary>
        private View.CrowdFunding.CrowdFundingQuoteView _crowdFundingQuote;
        /// <summary>
        /// 建众筹报表时的当前用户信息；报表的视图模型注册在这个用户的账户下。关闭交易注销了报表的视图模型，这里随之清空
        /// </summary>
        private Dictionary<string, string> _crowdFundingUser;
        /// <summary>
        /// Static, so every MainWindow instance shares it around the settings upgrade and the
        /// portfolio load.
        /// </summary>
        private static readonly object LoadLocked = new object();

        /// <summary>
        /// The caller's delegate is hooked to SendLoadingInfo first, so every LoadingInfo call from
        /// the steps below reaches it. An exception at any step skips the remaining steps, is
        /// logged, and the constructor still returns.
        /// </summary>
        public MainWindow(DebugDelegate info)
        {
            try
            {
                SendLoadingInfo += info;
                InitConfig();

                // FingerInfo.Value runs on its own STA background thread, so construction does not
                // wait for it and the thread does not keep the process alive at exit.
                Thread thread = new Thread(() => { FingerInfo.Value(); });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();

                InitResource();

                // The saved theme is applied before InitializeComponent, so the window's XAML
                // loads under it.
                if (!string.IsNullOrEmpty(Client.Properties.Settings.Default.ThemeName))
                {
                    CoreResource.SetTheme(Client.Properties.Settings.Default.ThemeName);
                }
                InitializeComponent();
                // 340 is the same normal height that MaximizeTrade restores to.
                TradePanel.Height = new GridLength(340);

                IsVisibleChanged += ((sender, args) =>
                {
                    // Each time the window becomes visible it is also activated.
                    if ((bool)args.NewValue)
                    {
                        Activate();
                    }
                });

                // ShowTrade starts false, so the trade panel stays hidden until F12, a trade
                // message or CollapseTrade turns it on.
                DataContext = new MainWindowViewModel { Owner = this, ShowTrade = false };

                WindowState = WindowState.Maximized;
                Closing += OnClosing;
                Loaded += OnLoaded;
                KeyDown += OnKeyDown;
                // Handler registration comes after the window is built, since both handlers touch
                // its named parts.
                MessageCenter.Instance().RegisterHandler(this);
                Messenger.Default.Register<CtrlMessage>(this, MessageHandler);
                InitLogic();
            }
            catch (Exception ex)
            {
                WfLogger.Error(ex);
            }
        }

        /// <summary>
        /// Attaches the borderless-window behaviour after the template is applied; a failure is
        /// logged with a fixed text and the template lookup above is kept.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The 'as' cast leaves _topMenu null when the template has no TopMenu under that name.
            _topMenu = GetTemplateChild("UIMenu") as TopMenu;
            try
            {
                BorderlessWindowBehavior window1Behavior = new BorderlessWindowBehavior();
                Interaction.GetBehaviors(this).Add(window1Behavior);
            }
            catch (Exception)
            {
                WfLogger.Error("MainWindow->OnApplyTemplate->Error");
            }
        }

        /// <summary>
        /// MessageCenter entry point. CheckBeginInvokeOnUI runs DoHandleMessage directly when
        /// already on the UI thread and queues it to the dispatcher otherwise.
        /// </summary>
        public void HandleMessage(CtrlMessage message)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() => DoHandleMessage(message));
        }

        /// <summary>
        /// F12 toggles the trade panel the same way as a CollapseTrade message; marking it handled
        /// stops the key from routing further.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            switch (keyEventArgs.Key)
            {
                case Key.F12:
                    DoCollapseTradePanel();
                    keyEventArgs.Handled = true;
                    break;
            }
        }
        #region 显示启动信息
        /// <summary>
        /// Receives the startup progress texts; the constructor subscribes the delegate it is
        /// given.
        /// </summary>
        public event DebugDelegate SendLoadingInfo;

        private void InitResource()
        {
            // Reads CoreResource.Instance before the theme is set and the window is built.
            var coreResource = CoreResource.Instance;
        }

        /// <summary>
        /// Startup stages run in order on the constructing thread; the three half-second pauses add
        /// 1.5 seconds to construction while their messages are shown.
        /// </summary>
        private void InitLogic()
        {
            LoadingInfo(CoreResource.GetString(ResourceKeys.NetInfo));
            Thread.Sleep(500);

            LoadingInfo(CoreResource.GetString(ResourceKeys.WaitForQuote));
            InitCoreComm();
            Thread.Sleep(500);

            LoadingInfo("【指标数据初始化】");
            // Indicator preparation comes after the communication layer is initialised.
            IndicatorLoader.Instance().Prepare();
            Thread.Sleep(500);

            LoadingInfo(CoreResource.GetString(ResourceKeys.WaitfordataProcessM));
        }

        private void InitConfig()
        {
            LoadingInfo(CoreResource.GetString(ResourceKeys.SetSysConfig));
            InitLocalConfig();
        }

        /// <summary>
        /// Upgrade and portfolio init run under the shared lock. When UpgradeRequired is set, all
        /// four settings stores are upgraded, the flag is cleared and everything saved, so later
        /// starts skip this block.
        /// </summary>
        private void InitLocalConfig()
        {
            try
            {
                lock (LoadLocked)
                {
                    if (Base.Properties.Settings.Default.UpgradeRequired)
                    {
                        Base.Properties.Settings.Default.Upgrade();
                        Indicator.Properties.Settings.Default.Upgrade();
                        Quote.Properties.Settings.Default.Upgrade();
                        Ralrorio.Client.Properties.Settings.Default.Upgrade();
                        // The flag is cleared only after all four upgrades, and saved right after,
                        // so a later start sees it false.
                        Base.Properties.Settings.Default.UpgradeRequired = false;
                        SavePropertySettings();
                    }
                }

                lock (LoadLocked)
                {
                    // The portfolio is loaded after any settings upgrade has been saved.
                    PortfolioManager.Instance().Init();
                }
            }
            catch (Exception ex)
            {
            }

        }

        private void InitCoreComm()
        {
            // The tick handler is attached before CoreComm.Init, so it is already in place when
            // initialisation starts.
            QuoteComm.Instance().GotTick += GotTick;
            CoreComm.Instance().Init();
        }

        private void GotTick(Tick tick, bool isAutoPush)
        {
            // Each tick and its push flag go straight to the status bar.
            BarStatus.GotTick(tick, isAutoPush);
        }

        private void LoadingInfo(string msg)
        {
            // With no subscriber the message is dropped.
            if (SendLoadingInfo != null)
            {
                SendLoadingInfo(msg);
            }
        }
        #endregion
        /// <summary>
        /// Runs on the UI thread for MessageCenter messages. After the switch, a crowdfunding board
        /// that is on screen is refreshed, so a login, account switch or trade close also swaps the
        /// board.
        /// </summary>
        private void DoHandleMessage(CtrlMessage message)
        {
            switch (message.Type)
            {
                case MessageType.ShowMainWindow:
                    // Setting Topmost and then clearing it again brings the window in front of
                    // other windows without leaving it pinned on top.
                    Topmost = true;
                    WindowState = WindowState.Maximized;
                    Focus();
                    SetRestoreStyle();
                    Topmost = false;
                    break;
                case MessageType.MaximizeTrade:
                    // Toggles between 340 and the panel's MaxHeight; heights within 1 of MaxHeight
                    // count as maximised. With MaxHeight 600, a height of 600 becomes 340 and a
                    // height of 340 becomes 600.
                    TradePanel.Height = Math.Abs(TradePanel.Height.Value - TradePanel.MaxHeight) < 1
                        ? new GridLength(340)
                        : new GridLength(TradePanel.MaxHeight);
                    break;
                case MessageType.Close:
                    // Close goes through OnClosing, so the close confirmation is still asked.
                    Close();
                    break;
                case MessageType.SetTopMenu:
                    {
                        // Data must be a string here.
                        _topMenu.SetMenu((string) message.Data);
                    }
                    break;
                #region 交易窗口操作
                case MessageType.CollapseTrade:
                    DoCollapseTradePanel();
                    break;
                case MessageType.CloseTrade:
                    // After the user confirms, every account is logged out. All flash and float
                    // order windows are closed first, then each account in UserInfoList is removed
                    // from the status bar, the trade containers, AccountList and trade-accept
                    // registration, and finally the shared user state is reset.
                    var res = FXMessageManager.Instance().Show(
                        CoreResource.GetString(ResourceKeys.NoTradeAccountTips),
                        CoreResource.GetString(ResourceKeys.Tip),
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Question);
                    if (res == MessageBoxResult.Yes || res == MessageBoxResult.OK)
                    {
                        // close all the sp window
                        foreach (FlashOrderSp spWindow in Application.Current.Windows.OfType<FlashOrderSp>())
                        {
                            spWindow.Close();
                        }
                        foreach (FloatOrderSp spWindow in Application.Current.Windows.OfType<FloatOrderSp>())
                        {
                            spWindow.Close();
                        }
                        foreach (Dictionary<string, string> dictionary in CoreCache.Instance().UserInfoList.Values)
                        {
                            // Every UserInfoList entry must hold an "AccountID" key, since it is
                            // indexed without a check.
                            var account = dictionary["AccountID"];
                            
                            // remove status bar
                            ViewModelLocator.StatusBarStatic.RemoveAccount(account);
                            // remove trade container
                            ContainerTrade.RemoveTradeContainer(account);
                            // remove account cache
                            CoreCache.Instance().AccountList.Remove(account);
                            // unregister trade accept
                            CoreComm.Instance().UnRegisterTradeAcceptByUser(account);
                        }
                        // User info is cleared only after the loop, because the loop enumerates
                        // UserInfoList.
                        CoreCache.Instance().ClearUserInfo();
                        ViewModelLocator.StatusBarStatic.ResetUserCurrentStatus();
                        CoreComm.Instance().ResetTradeAccept();
                        // Clearing the stored board user makes the check after the switch build a
                        // new board for the next login.
                        _crowdFundingUser = null;
                        // Collapsing the panel while trade is locked also sends UnLockTrade, so no
                        // lock view is left showing.
                        CollapseTrade(true);
                    }
                    break;
                case MessageType.CloseTradeNoPrompt:
                    // Same teardown as CloseTrade without asking first.
                    foreach (var spWindow in Application.Current.Windows.OfType<FlashOrderSp>())
                    {
                        spWindow.Close();
                    }
                    foreach (var spWindow in Application.Current.Windows.OfType<FloatOrderSp>())
                    {
                        spWindow.Close();
                    }
                    foreach (Dictionary<string, string> dictionary in CoreCache.Instance().UserInfoList.Values)
                    {
                        var account = dictionary["AccountID"];
                        // remove status bar
                        ViewModelLocator.StatusBarStatic.RemoveAccount(account);
                        // remove trade container
                        ContainerTrade.RemoveTradeContainer(account);
                        // remove account cache
                        CoreCache.Instance().AccountList.Remove(account);
                        // unregister trade accept
                        CoreComm.Instance().UnRegisterTradeAcceptByUser(account);
                    }
                    CoreCache.Instance().ClearUserInfo();
                    ViewModelLocator.StatusBarStatic.ResetUserCurrentStatus();
                    CoreComm.Instance().ResetTradeAccept();
                    _crowdFundingUser = null;
                    CollapseTrade(true);
                    break;

                case MessageType.AddTradeContainer:
                    // Data is the account id. A new account gets a trade container and becomes
                    // current, and an account that already has one only becomes current.
                    if (!ContainerTrade.IsContainTradeContainer((string) message.Data))
                    {
                        // AccountType falls back to "" when the current user info does not carry
                        // it.
                        var accountType = CoreCache.Instance().CurrentUserInfo.ContainsKey("AccountType") 
                            ? CoreCache.Instance().CurrentUserInfo["AccountType"] 
                            : "";
                        ContainerTrade.AddTradeContainer((string) message.Data
                            , accountType
                            ,QuoteMain.IsVisibleViewQuote());
                        ContainerTrade.SetCurTradeContainer((string) message.Data);

                        // Built from CurrentUserInfo, which must be the account just logged in and
                        // hold AccountName and AccountID. AccountShow reads "name: id " with a
                        // trailing space, e.g. "A: 1001 ", the same format ChangeTradeAccount
                        // writes.
                        var model = new ViewModel.Model.AccountModel()
                        {
                            AccountName = CoreCache.Instance().CurrentUserInfo["AccountName"],
                            AccountNum = CoreCache.Instance().CurrentUserInfo["AccountID"],
                            AccountShow = CoreCache.Instance().CurrentUserInfo["AccountName"] + ": "
                                          + CoreCache.Instance().CurrentUserInfo["AccountID"] + " "

                        };
                        // Both lists insert at index 0, so the newest account comes first.
                        // RemoveTradeLogin relies on that when it falls back to AccountList[0].
                        ViewModelLocator.StatusBarStatic.AccountDataList.Insert(0, model);
                        CoreCache.Instance().AccountList.Insert(0, CoreCache.Instance().CurrentUserInfo["AccountID"]);
                        ViewModelLocator.StatusBarStatic.ShowTrade = true;
                    }
                    else
                    {
                        ContainerTrade.SetCurTradeContainer((string) message.Data);
                    }
                    break;
                case MessageType.AddTradeLogin:
                    {
                        // Opens the login for an extra account with the account field cleared and
                        // focused.
                        var login = new Login();
                        login.Owner = this;
                        login.FocusClearAccount();
                        login.ShowLogin();
                    }
                    break;

                case MessageType.RemoveTradeLogin:
                    {
                        // After confirmation, only the current account is logged out and another
                        // remaining account takes its place.
                        var res1 = FXMessageManager.Instance().Show(
                            CoreResource.GetString(ResourceKeys.CloseLoginTip),
                            CoreResource.GetString(ResourceKeys.Tip),
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Question);
                        if (res1 == MessageBoxResult.Yes || res1 == MessageBoxResult.OK)
                        {
                            // close sp window
                            foreach (Window spWindow in Application.Current.MainWindow.OwnedWindows)
                            {
                                if (spWindow is FloatOrderSp)
                                {
                                    spWindow.Close();
                                }
                            }

                            // The account removed is the current one, read before
                            // ClearUserInfo(account) runs.
                            var account = CoreCache.Instance().CurrentUserInfo["AccountID"];
                            // remove status bar
                            ViewModelLocator.StatusBarStatic.RemoveAccount(account);
                            // remove
                            CoreCache.Instance().ClearUserInfo(account);
                            // remove trade container
                            ContainerTrade.RemoveTradeContainer(account);
                            // remove account cache
                            CoreCache.Instance().AccountList.Remove(account);
                            // unregister trade accept
                            CoreComm.Instance().UnRegisterTradeAcceptByUser(account);
                            // While any container remains, AccountList must be non-empty, because
                            // its first entry, the most recently added remaining account, becomes
                            // current.
                            if (!ContainerTrade.IsClearAll())
                            {
                                var newAccount = CoreCache.Instance().AccountList[0];
                                CoreCache.Instance().SetCurUser(newAccount);
                                ContainerTrade.SetCurTradeContainer(newAccount);
                                // The status text uses the same "name: id " format as
                                // AddTradeContainer.
                                ViewModelLocator.StatusBarStatic.UserCurrentStatus =
                                    CoreCache.Instance().CurrentUserInfo["AccountName"] + ": "
                                    + CoreCache.Instance().CurrentUserInfo["AccountID"] + " ";
                                // The panel is kept open for the account that now becomes current.
                                CollapseTrade(false);
                            }
                            else
                            {
                                // No account remains, so the same reset as a full trade close
                                // runs.
                                ViewModelLocator.StatusBarStatic.ResetUserCurrentStatus();
                                CoreComm.Instance().ResetTradeAccept();
                                _crowdFundingUser = null;
                                CollapseTrade(true);
                            }
                        }
                    }
                    break;
                case MessageType.ChangeTradeAccount:
                    {
                        // Data is the account id to switch to.
                        var account = (string) message.Data;
                        // When SetCurUser returns false nothing switches, but the board check
                        // after the switch still runs.
                        if (!(CoreCache.Instance().SetCurUser(account) ))
                        {
                            break;
                        }
                        ContainerTrade.SetCurTradeContainer(account);
                        ViewModelLocator.StatusBarStatic.UserCurrentStatus =
                            CoreCache.Instance().CurrentUserInfo["AccountName"] + ": "
                            + CoreCache.Instance().CurrentUserInfo["AccountID"] + " ";
                        CollapseTrade(false);
                    }
                    break;
                #endregion

                #region 行情窗口操作
                case MessageType.ConnStatusChange:
                    // The status bar gets every change. On a disconnect, the connection type is
                    // mapped to a server name text, and every site of the configured server with
                    // that name is marked not connected.
                    var connStatusField = (ConnStatusField)message.Data;
                    BarStatus.SetConnStatus(connStatusField.ConnTypeValue, connStatusField.ConnStatusValue);
                    if (connStatusField.ConnStatusValue == ConnStatus.DisConnected)
                    {
                        var config = ConnectionManager.Instance().Config;
                        string serverName = "";
                        if (connStatusField.ConnTypeValue == ConnType.ConnQuoteSp)
                        {
                            serverName = CoreResource.GetString(ResourceKeys.Quote);    
                        }
                        else if(connStatusField.ConnTypeValue == ConnType.ConnTrade)
                        {
                            serverName = CoreResource.GetString(ResourceKeys.Trade);
                        }
                        else if (connStatusField.ConnTypeValue == ConnType.ConnCommon)
                        {
                            serverName = CoreResource.GetString(ResourceKeys.Base);
                        }
                        if (config.Servers != null)
                        {
                            foreach (ServerItem item in config.Servers)
                            {
                                if (item.Sites != null)
                                {
                                    // The match is on text, so the resource text must equal the
                                    // configured ServerName for its sites to be marked.
                                    if (serverName == item.ServerName)
                                    {
                                        foreach (SiteItem childItem in item.Sites)
                                        {
                                            childItem.IsConnected = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                #endregion
                #region 菜单以及相关转发操作
                case MessageType.ForwardShareInfo:
                    // The 'as' cast leaves RelatedSecurity null when Data is not a Security.
                    var shareInfo = new ShareInfo
                    {
                        Owner = Application.Current.MainWindow,
                        RelatedSecurity = message.Data as Security,
                    };
                    // ShowDialog is modal, so this handler waits until the dialog closes.
                    shareInfo.ShowDialog();
                    break;
                case MessageType.ForwardAbout:
                    var about = new About
                    {
                        Owner = Application.Current.MainWindow
                    };
                    about.ShowDialog();
                    break;
                case MessageType.ForwardTrend:
                    // Data must be a SymbolField; only its symbol reaches the quote area.
                    var ssField = (Base.Common.SymbolField)message.Data;
                    QuoteMain.OnForwardTrend(ssField.Symbol);
                    break;
                case MessageType.ForwardIndex:
                    QuoteMain.OnForwardIndex();
                    break;
                case MessageType.ForwardPortfolio:
                    QuoteMain.OnForwardPortfolio();
                    break;
                case MessageType.QuickTrade:
                    // Data must be a QuickTradeField; the order goes to the trade container.
                    var tradetradeField = (QuickTradeField)message.Data;
                    ContainerTrade.QuickTrade(tradetradeField);
                    break;
                case MessageType.ShowMessage:
                    {
                        var showMessage = (string)message.Data;
                        FXMessageManager.Instance().Show(showMessage,
                            CoreResource.GetString(ResourceKeys.Tip),
                            MessageBoxButton.OK,
                            MessageBoxImage.Asterisk);
                    }
                    break;

                case MessageType.SendQuoteMarketList:
                {
                    // Data must be a list of market names, which become the quote menu entries.
                    var menuItems = (List<string>) message.Data;
                    _topMenu.SetQuoteMenu(menuItems);
                }
                    break;
                case MessageType.ForwardQuoteMarket:
                {
                    // Data is the market name handed to the quote area.
                    var quotemarket = (string) message.Data;
                    QuoteMain.OnForwardQuoteMarket(quotemarket);
                }
                    break;
                #endregion
                case MessageType.ServerTime:
                    // Data is the server time in seconds since the Unix epoch. differ is server
                    // seconds minus local seconds, so if the server sends 5000 and the local count
                    // is 4990, differ is 10 and the status bar shows local time plus 10 seconds.
                    var time = (uint) message.Data;
                    // The epoch is converted with the local time zone, so subtracting it from the
                    // local DateTime.Now gives seconds since the epoch.
                    var dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                    long differ = time - (long) (System.DateTime.Now - dtStart).TotalSeconds;
                    // The old timer is stopped first, so only one timer writes the clock.
                    if (_timer != null)
                    {
                        _timer.Stop();
                        _timer = null;
                    }
                    // A Windows Forms timer ticks on the thread that created it, here the UI
                    // thread, once per 1000 ms.
                    _timer = new System.Windows.Forms.Timer { Interval = 1000 };
                    _timer.Tick += ((sender1, e1) =>
                    {
                        // The offset is taken once per ServerTime message and added to the local
                        // clock on each tick.
                        BarStatus.SetTime(DateTime.Now.AddSeconds(differ));
                    });
                    _timer.Start();
                    break;
            }
            // A board on screen follows a login, an account switch or a close of trade at once.
            if (_crowdFundingQuote != null && QuoteMain.Content == _crowdFundingQuote)
            {
                ShowCrowdFundingQuote(null);
            }
        }

        /// <summary>
        /// Messenger entry point, marshalled to the UI thread like HandleMessage. Inside the
        /// lambda, 'return' leaves the whole handler, not just its case.
        /// </summary>
        private void MessageHandler(CtrlMessage ctrlMessage)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                switch (ctrlMessage.Type)
                {
                    case MessageType.FlashTrade:

                            // A flash order opens only with the TradeFlag setting on and trade
                            // unlocked. Without a logged-in account a login dialog is shown first,
                            // and cancelling it stops here.
                            if (!Properties.Settings.Default.TradeFlag)
                            {
                                return;
                            }

                            if (CoreCache.Instance().IsTradeLocked)
                            {
                                return;
                            }

                            if (!CoreCache.Instance().CurrentUserInfo.ContainsKey("AccountID"))
                            {
                                var login = new Login
                                {
                                    Owner = this,
                                };
                                var showDialog = login.ShowDialog();
                                // A null dialog result falls through as if the login went on.
                                if (showDialog != null && (!showDialog.Value))
                                {
                                    return;
                                }
                            }

                            // Closing any open flash window for the same account keeps one per
                            // account. After login, CurrentUserInfo must hold AccountID, since it
                            // is indexed here without a check.
                            foreach (var spWindow in Application.Current.Windows.OfType<FlashOrderSp>())
                            {
                                if (spWindow.FundAccount == CoreCache.Instance().CurrentUserInfo["AccountID"])
                                {
                                    spWindow.Close();
                                }
                            }
                            var flashOrderSp = new FlashOrderSp((FlashTradeField)ctrlMessage.Data)
                            {
                                Owner = Application.Current.MainWindow,
                            };
                            // Lets the modeless WPF window get keyboard input when Windows Forms
                            // interop is involved.
                            ElementHost.EnableModelessKeyboardInterop(flashOrderSp);
                            flashOrderSp.Show();
                            break;
                    case MessageType.NoPermissionForSp:
                        // ToArray takes a copy first, so closing windows does not change the
                        // sequence being enumerated. The notice appears only if some flash window
                        // was open.
                        var flashing = Application.Current.Windows.OfType<FlashOrderSp>().ToArray();
                        if (flashing.Any())
                        {
                            foreach (var sp in flashing)
                            {
                                sp.Close();
                            }
                            MessageBox.Show(this, "未开快速交易权限", "温馨提示",MessageBoxButton.OK,MessageBoxImage.Asterisk);
                        }
                        break;
                    case MessageType.LockTrade:
                        // Order windows are hidden, not closed, so UnLockTrade can show the same
                        // windows again.
                        foreach (var spWindow in Application.Current.Windows.OfType<FlashOrderSp>())
                        {
                            spWindow.Hide();
                        }
                        foreach (var spWindow in Application.Current.Windows.OfType<FloatOrderSp>())
                        {
                            spWindow.Hide();
                        }
                        ContainerTrade.SetLockViewShow(true);
                        BarStatus.SetLockViewShow(true);
                        break;
                    case MessageType.UnLockTrade:
                        foreach (var spWindow in Application.Current.Windows.OfType<FlashOrderSp>())
                        {
                            spWindow.Show();
                        }
                        foreach (var spWindow in Application.Current.Windows.OfType<FloatOrderSp>())
                        {
                            spWindow.Show();
                        }
                        ContainerTrade.SetLockViewShow(false);
                        BarStatus.SetLockViewShow(false);
                        break;
                    
                    case MessageType.TradeSet:
                        // The owner becomes the visible window with the highest index in
                        // Application.Current.Windows, falling back to the main window when none
                        // is visible.
                        var win = Application.Current.MainWindow;
                        for (var i = Application.Current.Windows.Count - 1; i >= 0; i--)
                        {
                            var temp = Application.Current.Windows[i];
                            if (temp != null && temp.Visibility == Visibility.Visible)
                            {
                                win = temp;
                                break;
                            }
                        }
                        var tradeSet = new TradeSet
                        {
                            Owner = win
                        };
                        tradeSet.ShowDialog();
                        break;
                    case MessageType.ForwardDealCfTrade:
                        // Same lock and login checks as FlashTrade but without the TradeFlag
                        // setting. On success the trade panel is shown and the crowdfunding quote
                        // goes to the current trade container.
                        if (CoreCache.Instance().IsTradeLocked)
                        {
                            return;
                        }

                        if (!CoreCache.Instance().CurrentUserInfo.ContainsKey("AccountID"))
                        {
                            var login = new Login
                            {
                                Owner = this,
                            };
                            var showDialog = login.ShowDialog();
                            if (showDialog != null && (!showDialog.Value))
                            {
                                return;
                            }
                        }
                        var viewModel = this.DataContext as MainWindowViewModel;
                        if (viewModel != null)
                        {
                            viewModel.ShowTrade = true;
                        }
                        var crowdFundingQuote = (CrowdFundingQuoteModel) ctrlMessage.Data;
                        ContainerTrade.CurTradeContainer.ForwardCrowdFunding(crowdFundingQuote);
                        break;
                    case MessageType.ForwardDealCfSubscribe:
                        // Same checks as ForwardDealCfTrade; Data is a CfItemQueryModel, which
                        // goes to the matching ForwardCrowdFunding overload.
                        if (CoreCache.Instance().IsTradeLocked)
                        {
                            return;
                        }
                        if (!CoreCache.Instance().CurrentUserInfo.ContainsKey("AccountID"))
                        {
                            var login = new Login
                            {
                                Owner = this,
                            };
                            var showDialog = login.ShowDialog();
                            if (showDialog != null && (!showDialog.Value))
                            {
                                return;
                            }
                        }
                        var Vmodel = this.DataContext as MainWindowViewModel;
                        if (Vmodel != null)
                        {
                            Vmodel.ShowTrade = true;
                        }
                        var cfModel = (CfItemQueryModel)ctrlMessage.Data;
                        ContainerTrade.CurTradeContainer.ForwardCrowdFunding(cfModel);
                        break;
                    case MessageType.RefreshQureyCash:
                        break;
                    // These cases do nothing on this channel; the MessageCenter path in
                    // DoHandleMessage is the one that acts on ForwardQuoteMarket and
                    // SendQuoteMarketList.
                    case MessageType.ForwardQuoteMarket:
                        break;
                    case MessageType.SendQuoteMarketList:
                        break;
                    case MessageType.ForwardSortIncreaseByMarket:
                        break;
                    case MessageType.ForwardGeneralSortByMarket:
                        break;
                    case MessageType.ShowCrowdFunding:
                        // The 'as' cast passes null when Data is not a string, and the board is
                        // then shown with no list chosen.
                        ShowCrowdFundingQuote(ctrlMessage.Data as string);
                        break;
                    case MessageType.HideCrowdFunding:
                        break;
                }
            });
        }

        /// <summary>
        /// 众筹报表显示在行情区；参数“求购”“求卖”等选其列表（别的参数只显示报表）。
        /// 每次登录都有新的 CurrentUserInfo：建报表时的用户信息换了（登录、切换账户）或已清空（关闭交易），
        /// 就换一块新报表，旧报表连同其视图模型注销
        /// </summary>
        private void ShowCrowdFundingQuote(string parameter)
        {
            // The != test compares dictionary references, not contents. A CurrentUserInfo object
            // other than the one stored, such as after a login or an account switch, or a stored
            // null after a trade close, builds a new board.
            if (_crowdFundingQuote == null || _crowdFundingUser != CoreCache.Instance().CurrentUserInfo)
            {
                // The old board unregisters before it is replaced, so only the current board stays
                // registered.
                _crowdFundingQuote?.UnRegister();
                _crowdFundingUser = CoreCache.Instance().CurrentUserInfo;
                _crowdFundingQuote = new View.CrowdFunding.CrowdFundingQuoteView();
            }
            // The board goes into the quote area before its list is chosen.
            QuoteMain.Content = _crowdFundingQuote;
            _crowdFundingQuote.SetShowView(parameter);
        }

        private void DoCollapseTradePanel()
        {
            // Without a logged-in account a login dialog comes first, and cancelling it leaves the
            // panel as it was; otherwise ShowTrade flips.
            if (!CoreCache.Instance().CurrentUserInfo.ContainsKey("AccountID"))
            {
                var login = new Login
                {
                    Owner = this,
                };
                var showDialog = login.ShowDialog();
                if (showDialog != null && (!showDialog.Value))
                {
                    return;
                }
            }
            var model = this.DataContext as MainWindowViewModel;
            if (model != null)
            {
                model.ShowTrade = !model.ShowTrade;
            }
        }

        private void CollapseTrade(bool collapsed)
        {
            // collapsed true hides the trade panel and false shows it.
            var model = this.DataContext as MainWindowViewModel;
            if (model != null)
            {
                model.ShowTrade = !collapsed;
            }
            // Collapsing while trade is locked sends UnLockTrade through the Messenger, so
            // MessageHandler shows the order windows again and removes both lock views.
            if (collapsed && CoreCache.Instance().IsTradeLocked)
            {
                Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.UnLockTrade, null));
            }
        }

        private bool ConfirmClose()
        {
            var result = FXMessageManager.Instance().Show(
                CoreResource.GetString(ResourceKeys.CloseTradeTips),
                CoreResource.GetString(ResourceKeys.Tip),
                MessageBoxButton.YesNo,
                MessageBoxImage.Question);
            // Either Yes or OK counts as confirming.
            if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Every close, including one from a Close message, asks first. Settings are saved and
        /// ViewNotify disposed only when confirmed; otherwise the close is cancelled.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            if (ConfirmClose())
            {
                SavePropertySettings();
                ViewNotify.Dispose();
            }
            else
            {
                cancelEventArgs.Cancel = true;
            }
        }
        
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var notify = new Notice
            {
                Owner = this
            };
        }

        /// <summary>
        /// Writes the four settings stores and then the portfolio marks. Used both after a settings
        /// upgrade and on close, and a failure is logged as a warning instead of being thrown.
        /// </summary>
        private void SavePropertySettings()
        {
            try
            {
                Base.Properties.Settings.Default.Save();
                Indicator.Properties.Settings.Default.Save();
                Quote.Properties.Settings.Default.Save();
                Ralrorio.Client.Properties.Settings.Default.Save();
                PortfolioManager.Instance().SaveMarked();

            }
            catch (Exception e)
            {
                WfLogger.Warn(e);
            }
        }

        private void MainContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the maximised trade panel within the container minus the splitter row. A
            // container 900 high with a 5-high splitter gives MaxHeight 895, which MaximizeTrade
            // then uses.
            TradePanel.MaxHeight = MainContainer.ActualHeight - SplitterGrid.ActualHeight;
        }
    }
}
