/*
 * Code-behind for the application's main window. The constructor runs startup in order: it loads
 * settings, starts a background STA thread, applies the theme, builds the view model, then
 * connects communication and indicators, reporting each stage through the SendLoadingInfo
 * delegate. Control messages arrive from two sources, MessageCenter through HandleMessage and the
 * MvvmLight Messenger through MessageHandler. Both send the work to the UI thread and switch on
 * the message type. The handlers share state through the MainWindowViewModel ShowTrade flag, the
 * CoreCache user and account lists, the trade container, and the status bar. On closing, the
 * window asks the user to confirm and then saves every settings store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using MahApps.Metro.Behaviours;
using Ralrorio.Base.API;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Base.Window;
using Ralrorio.Client.Core;
using Ralrorio.Client.View;
using Ralrorio.Client.View.Info;
using Ralrorio.Client.View.Log;
using Ralrorio.Client.View.Menu;
using Ralrorio.Client.View.OrderSp;
using Ralrorio.Client.View.Other;
using Ralrorio.Client.View.Status;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.Properties;
using System.Threading;
using Ralrorio.Comm.Config;
using Ralrorio.Comm.Connection;
using Ralrorio.Comm.Safe;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Expression.Utils;
using Ralrorio.Indicator.Core;
using Ralrorio.Notify;
using Ralrorio.Notify.Pusher;
using Ralrorio.Quote;
using Ralrorio.Quote.Core;
using Ralrorio.Update.Component;
using GalaSoft.MvvmLight.Messaging;

namespace Ralrorio.Client
{
    public partial class MainWindow : BorderlessWindow, IMessageHandler
    {
        /// <summary>
        /// Takes the caller's progress callback and runs the whole startup sequence on the
        /// constructing thread. Any exception is logged and not rethrown, so the constructor always
        /// returns.
        /// </summary>
        public MainWindow(DebugDelegate info)
        {
            try
            {
                // The callback is subscribed first so that the messages sent by InitConfig and
                // InitLogic reach the caller.
                SendLoadingInfo += info;
                InitConfig();
                // FingerInfo.Value() runs on its own thread. The apartment state must be set
                // before Start, and IsBackground means this thread does not keep the process alive
                // at exit.
                var thread = new Thread(() => FingerInfo.Value());
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();

                // Forces CoreResource.Instance to be created before the saved theme is applied.
                InitResource();

                // The saved theme is applied only when a name is stored; otherwise the current
                // theme stays.
                if (!string.IsNullOrEmpty(Settings.Default.ThemeName))
                    CoreResource.SetTheme(Settings.Default.ThemeName);

                // TradePanel is a named XAML element, so it can only be used after
                // InitializeComponent. 340 is also the height that MaximizeTrade toggles back to.
                InitializeComponent();
                TradePanel.Height = new GridLength(340);
                // Each time the window becomes visible, it is activated.
                IsVisibleChanged +=
                    (sender, args) => { if ((bool)args.NewValue) Activate(); };

                // ShowTrade starts false, so the trade panel is hidden until a user logs in or
                // toggles it.
                DataContext = new MainWindowViewModel()
                {
                    Owner = this,
                    ShowTrade = false
                };

                WindowState = WindowState.Maximized;
                Closing += OnClosing;
                Loaded += OnLoaded;
                KeyDown += OnKeyDown;

                // The window registers with both message sources. MessageCenter calls
                // HandleMessage, and Messenger CtrlMessages go to MessageHandler.
                MessageCenter.Instance().RegisterHandler(this);

                Messenger.Default.Register<CtrlMessage>(this, MessageHandler);

                //同步初始化
                InitLogic();
            }
            catch (Exception ex)
            {
                WfLogger.Error(ex);
            }
        }


        /// <summary>
        /// Looks up the TopMenu template part, which the SetTopMenu and SendQuoteMarketList
        /// messages use. The "as" cast leaves _topMenu null if the part is absent. If adding the
        /// borderless behavior fails, a fixed message is logged.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _topMenu = GetTemplateChild("TopMenu") as TopMenu;

            try
            {
                var blackler = new BorderlessWindowBehavior();
                Interaction.GetBehaviors(this).Add(blackler);
            }
            catch (Exception )
            {
                WfLogger.Error("菜单灰化插件问题");
            }
        }

        /// <summary>
        /// Entry point for MessageCenter, which may call from any thread. CheckBeginInvokeOnUI runs
        /// DoHandleMessage at once when already on the UI thread; otherwise it queues it
        /// asynchronously.
        /// </summary>
        public void HandleMessage(CtrlMessage message)
        {
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(
                new Action(() => DoHandleMessage(message)));
        }


        #region 消息处理

        /// <summary>
        /// F12 toggles the trade panel, with the same login check as the CollapseTrade message.
        /// Setting Handled stops the key from routing further.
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
        
        /// <summary>
        /// Holds the progress callback passed to the constructor. LoadingInfo checks it for null
        /// before calling it.
        /// </summary>
        public event DebugDelegate SendLoadingInfo;
        #endregion

        #region 初始化资源
        /// <summary>
        /// Static, so it is shared by all instances. It serialises the settings upgrade and the
        /// portfolio load.
        /// </summary>
        private static readonly object LoadLocked = new object();

        private void InitResource()
        {
            var _ = CoreResource.Instance;
        }
        #endregion

        #region 启动同步加载

        /// <summary>
        /// Runs on the constructing thread and blocks it. Each of the three 500 ms pauses adds to
        /// startup, so this method takes at least 1.5 seconds. Communication is started before
        /// indicators are prepared, and the final message reports completion.
        /// </summary>
        private void InitLogic()
        {
            // 读取交易所、指标、产品数据
            LoadingInfo(CoreResource.GetString("DownloadExchangeProduct"));
            Thread.Sleep(500);

            LoadingInfo(CoreResource.GetString("LoadConnConfig")); //连接

            InitCoreComm();
            Thread.Sleep(500);

            LoadingInfo("初始化可用指标库...");

            IndicatorLoader.Instance().Prepare();
            Thread.Sleep(500);
            LoadingInfo(CoreResource.GetString("LoadFinish"));
        }

        #endregion

        #region 初始化配置
        /// <summary>
        /// Reports progress first, then loads the local configuration.
        /// </summary>
        private void InitConfig()
        {
            // 加载全局配置
            LoadingInfo(CoreResource.GetString("LoadPropertySetting"));
            InitLocalConfig();
        }
        #endregion

        #region 本地配置

        /// <summary>
        /// When UpgradeRequired is set, settings from a previous version are carried over for all
        /// four settings classes. The flag is then cleared and saved, so the upgrade runs once.
        /// Exceptions from either block are swallowed, and startup continues.
        /// </summary>
        private void InitLocalConfig()
        {
            try
            {
                lock (LoadLocked) // 下载升级包时需要锁定，以免下载过程中，读取settings的值会冲掉下载的值
                {
                    if (Base.Properties.Settings.Default.UpgradeRequired)
                    {
                        Base.Properties.Settings.Default.Upgrade();
                        Indicator.Properties.Settings.Default.Upgrade();
                        Quote.Properties.Settings.Default.Upgrade();
                        Client.Properties.Settings.Default.Upgrade();
                        Base.Properties.Settings.Default.UpgradeRequired = false;
                        SavePropertySettings();
                    }
                }

                lock (LoadLocked) // 加载自选
                {
                    PortfolioManager.Instance().Init();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region 启动通讯
        /// <summary>
        /// The tick handler is attached before CoreComm is initialised, so ticks pushed once the
        /// connection starts are not missed.
        /// </summary>
        private void InitCoreComm()
        {
            // 注册委托
            QuoteComm.Instance().GotTick += GotTick;
            
            CoreComm.Instance().Init();
        }
        #endregion
        
        #region 收到推送
        //Comm线程推送Tick数据
        private void GotTick(Tick tick, bool isAutoPush)
        {
            // Passes each tick and its auto-push flag to the status bar.
            BarStatus.GotTick(tick, isAutoPush);
        }
        #endregion
        
        #region 启动画面信息提示
        /// <summary>
        /// Sends a progress line to the caller, if a callback is subscribed.
        /// </summary>
        private void LoadingInfo(string msg)
        {
            if (SendLoadingInfo != null)
            {
                SendLoadingInfo(msg);
            }
        }
        #endregion

        #region 响应消息
        /// <summary>
        /// A WinForms timer that drives the status-bar clock. Each ServerTime message replaces it.
        /// </summary>
        private System.Windows.Forms.Timer _timer;

        /// <summary>
        /// Runs on the UI thread, reached through HandleMessage. Message.Data is cast to the type
        /// each case expects, so a Data of another type throws in that case.
        /// </summary>
        private void DoHandleMessage(CtrlMessage message)
        {
            switch (message.Type)
            {
                case MessageType.ShowMainWindow:
                    // Topmost is set on and then off, which brings the window to the front without
                    // leaving it pinned.
                    Topmost = true;
                    WindowState = WindowState.Maximized;
                    Focus();
                    SetRestoreStyle();
                    Topmost = false;
                    break;
                case MessageType.MaximizeTrade:
                    // Toggles the panel height. If it is within 1 pixel of MaxHeight, it returns
                    // to 340; otherwise it grows to MaxHeight. For example, with MaxHeight 600, a
                    // height of 340 becomes 600 and a height of 600 becomes 340.
                    TradePanel.Height = Math.Abs((TradePanel.Height.Value - TradePanel.MaxHeight)) < 1 ? new GridLength(340) : new GridLength(TradePanel.MaxHeight);
                    break;
                case MessageType.Close:
                    Close();
                    break;
                case MessageType.CollapseTrade:
                    DoCollapseTradePanel();
                    break;
                case MessageType.CloseTrade:
                    // Trading closes only if the user answers Yes (OK is also accepted).
                    var closeRet = FXMessageManager.Instance().Show(CoreResource.GetString("Close_Trade_Question_Trade"), CoreResource.GetString("Prompt"),
                        MessageBoxButton.YesNo, MessageBoxImage.Question);

                    if (closeRet == MessageBoxResult.Yes || closeRet == MessageBoxResult.OK)
                    {
                        // Closes every FlashOrderSp and FloatOrderSp in the application before the
                        // accounts are removed.
                        foreach (var flashOrderSp in System.Windows.Application.Current.Windows.OfType<FlashOrderSp>())
                        {
                            flashOrderSp.Close();
                        }
                        foreach (var flashOrderSp in System.Windows.Application.Current.Windows.OfType<FloatOrderSp>())
                        {
                            flashOrderSp.Close();
                        }

                        // Each logged-in account is removed from the status bar, the trade
                        // containers, the account list, and the trade-accept registration. All
                        // user info is then cleared and the panel collapses.
                        foreach (var item in CoreCache.Instance().UserInfoList.Values)
                        {
                            var account = item[Keys.FUNDACCOUNT];
                            ViewModelLocator.StatusBarStatic.RemoveAccount(account);
                            ContainerTrade.RemoveTradeContainer(account);
                            CoreCache.Instance().AccountList.Remove(account);
                            CoreComm.Instance().UnRegisterTradeAcceptByUser(account);
                        }
                        CoreCache.Instance().ClearUserInfo();
                        ViewModelLocator.StatusBarStatic.ResetUserCurrentStatus();
                        CoreComm.Instance().ResetTradeAccept();
                        CollapseTrade(true);
                    }
                    break;
                // Same teardown as CloseTrade, without asking for confirmation.
                case MessageType.CloseTradeNoPrompt:
                    foreach (var flashOrderSp in System.Windows.Application.Current.Windows.OfType<FlashOrderSp>())
                    {
                        flashOrderSp.Close();
                    }
                    foreach (var flashOrderSp in System.Windows.Application.Current.Windows.OfType<FloatOrderSp>())
                    {
                        flashOrderSp.Close();
                    }

                    foreach (var item in CoreCache.Instance().UserInfoList.Values)
                    {
                        var account = item[Keys.FUNDACCOUNT];
                        ViewModelLocator.StatusBarStatic.RemoveAccount(account);
                        ContainerTrade.RemoveTradeContainer(account);
                        CoreCache.Instance().AccountList.Remove(account);
                        CoreComm.Instance().UnRegisterTradeAcceptByUser(account);
                    }
                    CoreCache.Instance().ClearUserInfo();
                    ViewModelLocator.StatusBarStatic.ResetUserCurrentStatus();
                    CoreComm.Instance().ResetTradeAccept();
                    CollapseTrade(true);
                    break;
                // The status bar always shows the new state. On disconnect, the connection type is
                // mapped to a server name, and every site of a server with that name is marked not
                // connected. For other connection types the name stays empty. Null Servers or
                // Sites lists are skipped.
                case MessageType.ConnStatusChange:
                    var retStatus = (ConnStatusField)message.Data;
                    BarStatus.SetConnStatus(retStatus.ConnTypeValue, retStatus.ConnStatusValue);
                    if (retStatus.ConnStatusValue == ConnStatus.DisConnected)
                    {
                        var strSite = "";
                        if (retStatus.ConnTypeValue == ConnType.ConnQuoteSp)
                        {
                            strSite = "Quote_Station";
                        }
                        else if (retStatus.ConnTypeValue == ConnType.ConnTrade) { strSite = "Trade_Station"; }
                        else if (retStatus.ConnTypeValue == ConnType.ConnCommon) { strSite = "Public_Site"; }

                        var config = ConnectionManager.Instance().Config;
                        if (config.Servers != null)
                        {
                            foreach (var server in config.Servers)
                            {
                                if (server.Sites != null)
                                {
                                    if (strSite == server.ServerName)
                                    {
                                        foreach (var siteConfig in server.Sites)
                                        {
                                            siteConfig.IsConnected = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    break;
                case MessageType.ForwardShareInfo:
                    // Data is read with "as", so a non-Security payload opens the dialog with a
                    // null RelatedSecurity. The dialog is modal.
                    var shareInfoView = new ShareInfo()
                    {
                        Owner = Application.Current.MainWindow,
                        RelatedSecurity = message.Data as Security
                    };
                    shareInfoView.ShowDialog();
                    break;
                case MessageType.ForwardAbout:
                    var aboutView = new About()
                    {
                        Owner = Application.Current.MainWindow,
                    };
                    aboutView.ShowDialog();
                    break;
                // Data must be a SymbolField; only its Symbol is passed to the quote view.
                case MessageType.ForwardTrend:
                    var sField = (SymbolField)message.Data;
                    QuoteMain.OnForwardTrend(sField.Symbol);
                    break;
                case MessageType.ForwardIndex:
                    QuoteMain.OnForwardIndex();
                    break;
                case MessageType.ForwardPortfolio:
                    QuoteMain.OnForwardPortfolio();
                    break;
                case MessageType.QuickTrade:
                    ContainerTrade.QuickTrade((QuickTradeField)message.Data);
                    break;
                case MessageType.ShowMessage:
                    var toastContent = (string)message.Data;
                    FXMessageManager.Instance().Show(toastContent, CoreResource.GetString("Prompt"), MessageBoxButton.OK,MessageBoxImage.Asterisk);
                    break;
                // Data is the server time in seconds since 1970. startTime is that epoch converted
                // to local time, so differ is the server's lead over the local clock in seconds.
                // For example, if the server is 30 seconds ahead, differ is 30, and each second
                // the status bar shows DateTime.Now plus 30 seconds.
                case MessageType.ServerTime:
                    var serverTime = (uint)message.Data;
                    var startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)); // 当地时区
                    Int64 differ = (Int64)serverTime - (Int64)(DateTime.Now - startTime).TotalSeconds;
                    // The old timer is stopped before it is replaced, so only one timer updates
                    // the clock.
                    if (_timer != null)
                    {
                        _timer.Stop();
                        _timer = null;
                    }
                    _timer = new System.Windows.Forms.Timer { Interval = 1000 };
                    _timer.Tick += (sender1, e1) =>
                    {
                        BarStatus.SetTime(DateTime.Now.AddSeconds(differ));
                    };
                    _timer.Start();
                    break;
                // Data is the container key. A new container is labelled with the current fund
                // account, or with a default label if none is set. The account goes to index 0 of
                // both the status-bar list and AccountList, so the newest account comes first. If
                // the container already exists, it is only made current.
                case MessageType.AddTradeContainer:
                    if (!ContainerTrade.IsContainTradeContainer((string)message.Data))
                    {
                        var accountName = CoreCache.Instance().CurrentUserInfo.ContainsKey(Keys.FUNDACCOUNT) ? CoreCache.Instance().CurrentUserInfo[Keys.FUNDACCOUNT] : "资金账号";
                        ContainerTrade.AddTradeContainer((string)message.Data, accountName, QuoteMain.IsVisibleViewQuote());
                        ContainerTrade.SetCurTradeContainer((string)message.Data);
                        var newItem = new AccountModel()
                        {
                            AccountName = CoreCache.Instance().CurrentUserInfo[Keys.NAME],
                            AccountNum = CoreCache.Instance().CurrentUserInfo[Keys.FUNDACCOUNT],
                            AccountShow = CoreCache.Instance().CurrentUserInfo[Keys.NAME] + "[" + CoreCache.Instance().CurrentUserInfo[Keys.FUNDACCOUNT] + "]"
                        };
                        ViewModelLocator.StatusBarStatic.AccountDataList.Insert(0, newItem);
                        CoreCache.Instance().AccountList.Insert(0, CoreCache.Instance().CurrentUserInfo[Keys.FUNDACCOUNT]);
                        ViewModelLocator.StatusBarStatic.ShowTrade = true;
                    }
                    else
                    {
                        ContainerTrade.SetCurTradeContainer((string)message.Data);
                    }
                    break;
                // Opens the login view owned by this window, with the account field cleared, for
                // adding another trading account.
                case MessageType.AddTradeLogin:
                    var view = new Login() { Owner = this };
                    view.FocusClearAccount();
                    view.ShowLogin();
                    break;
                // After confirmation, closes the FloatOrderSp windows owned by the main window and
                // removes the current account everywhere. If containers remain, AccountList[0],
                // the most recently added remaining account, becomes current and the panel stays
                // open. Otherwise the state is reset and the panel collapses.
                case MessageType.RemoveTradeLogin:
                    var removeTradeRet = FXMessageManager.Instance().Show("确定离开当前账户交易模块? ", CoreResource.GetString("Prompt"),
                        MessageBoxButton.YesNo, MessageBoxImage.Question);
                    if (removeTradeRet == MessageBoxResult.Yes || removeTradeRet == MessageBoxResult.OK)
                    {
                        foreach (Window window in Application.Current.MainWindow.OwnedWindows)
                        {
                            if (window is FloatOrderSp)
                            {
                                window.Close();
                            }
                        }
                        var account = CoreCache.Instance().CurrentUserInfo[Keys.FUNDACCOUNT];
                        ViewModelLocator.StatusBarStatic.RemoveAccount(account);

                        CoreCache.Instance().ClearUserInfo(account);
                        ContainerTrade.RemoveTradeContainer(account);
                        CoreCache.Instance().AccountList.Remove(account);
                        CoreComm.Instance().UnRegisterTradeAcceptByUser(account);

                        if (!ContainerTrade.IsClearAll())
                        {
                            var firstAccount = CoreCache.Instance().AccountList[0];
                            CoreCache.Instance().SetCurUser(firstAccount);
                            ContainerTrade.SetCurTradeContainer(firstAccount);
                            ViewModelLocator.StatusBarStatic.UserCurrentStatus = CoreCache.Instance().CurrentUserInfo[Keys.NAME] + "[" + CoreCache.Instance().CurrentUserInfo[Keys.FUNDACCOUNT] + "]";
                            CollapseTrade(false);
                        }
                        else
                        {
                            ViewModelLocator.StatusBarStatic.ResetUserCurrentStatus();
                            CoreComm.Instance().ResetTradeAccept();
                            CollapseTrade(true);
                        }
                    }
                    break;
                // If SetCurUser rejects the account, nothing changes. Otherwise the container and
                // the status text, formatted as NAME[FUNDACCOUNT], follow the new account, and the
                // panel opens.
                case MessageType.ChangeTradeAccount:
                    var acc = (string)message.Data;
                    if (!CoreCache.Instance().SetCurUser(acc))
                    {
                        return;
                    }
                    ContainerTrade.SetCurTradeContainer(acc);
                    ViewModelLocator.StatusBarStatic.UserCurrentStatus = CoreCache.Instance().CurrentUserInfo[Keys.NAME] + "[" + CoreCache.Instance().CurrentUserInfo[Keys.FUNDACCOUNT] + "]";
                    CollapseTrade(false);
                    break;
                // _topMenu comes from OnApplyTemplate.
                case MessageType.SetTopMenu:
                    var sp = (string)message.Data;
                    _topMenu.SetMenu(sp);
                    break;
                case MessageType.SendQuoteMarketList:
                    var markets1 = (List<string>)message.Data;
                    _topMenu.SetQuoteMenu(markets1);
                    break;
                case MessageType.ForwardQuoteMarket:
                    var market1 = (string)message.Data;
                    QuoteMain.OnForwardQuoteMarket(market1);
                    break;
            }
        }
        #endregion

        #region 响应同步消息
        /// <summary>
        /// Receives Messenger CtrlMessages, including UnLockTrade sent by CollapseTrade, and runs
        /// them on the UI thread. A return inside the lambda only ends that message's handling.
        /// </summary>
        private void MessageHandler(CtrlMessage ctrlMessage)
        {
            GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(
                new Action(() =>
                {
                    switch (ctrlMessage.Type)
                    {
                        // A flash order needs the TradeFlag setting and an unlocked trade state.
                        // Without a logged-in fund account, a modal login is shown first, and a
                        // dialog result of null or false aborts.
                        case MessageType.FlashTrade:
                            if (!Settings.Default.TradeFlag)
                            {
                                return;
                            }
                            if (CoreCache.Instance().IsTradeLocked)
                            {
                                return;
                            }
                            if (!CoreCache.Instance().CurrentUserInfo.ContainsKey(Keys.FUNDACCOUNT))
                            {
                                var ret = new Login() { Owner = (System.Windows.Window)this }.ShowDialog();
                                if (ret == null || ret == false)
                                {
                                    return;
                                }
                            }

                            {
                                // Closes any flash order window already open for the current
                                // account, so each account has at most one.
                                foreach (var w in System.Windows.Application.Current.Windows.OfType<FlashOrderSp>().Where(w=>w.FundAccount==CoreCache.Instance().CurrentUserInfo[Keys.FUNDACCOUNT]))
                                {
                                    w.Close();
                                }

                                var flashOrderSp = new FlashOrderSp((FlashTradeField)ctrlMessage.Data) { Owner = Application.Current.MainWindow };
                                // Called before Show so this modeless window receives keyboard
                                // messages correctly through the Windows Forms interop.
                                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(flashOrderSp);

                                flashOrderSp.Show();
                            }
                            break;
                        // The permission prompt appears only when flash order windows were open;
                        // those windows are closed first.
                        case MessageType.NoPermissionForSp:
                            var arry = System.Windows.Application.Current.Windows.OfType<FlashOrderSp>().ToArray();
                            if (arry.Any())
                            {
                                foreach (var w in arry) w.Close();
                                MessageBox.Show(this, "没有行情权限,请登录!", "提示", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                            }
                            break;
                        // Order windows are hidden, not closed, so UnLockTrade can show them again
                        // unchanged.
                        case MessageType.LockTrade:
                            foreach (var w in System.Windows.Application.Current.Windows.OfType<FlashOrderSp>()) w.Hide();
                            foreach (var w in System.Windows.Application.Current.Windows.OfType<FloatOrderSp>()) w.Hide();
                            ContainerTrade.SetLockViewShow(true);
                            BarStatus.SetLockViewShow(true);
                            break;
                        case MessageType.UnLockTrade:
                            foreach (var w in System.Windows.Application.Current.Windows.OfType<FlashOrderSp>()) w.Show();
                            foreach (var w in System.Windows.Application.Current.Windows.OfType<FloatOrderSp>()) w.Show();
                            ContainerTrade.SetLockViewShow(false);
                            BarStatus.SetLockViewShow(false);
                            break;
                        // Scans Application.Current.Windows from the end and uses the first
                        // visible window as the dialog owner, falling back to the main window.
                        case MessageType.TradeSet:
                            var ownerwindow = System.Windows.Application.Current.MainWindow;
                            for (var i = Application.Current.Windows.Count - 1; i >= 0; i--)
                            {
                                var window = Application.Current.Windows[i];
                                if (window != null && window.Visibility == Visibility.Visible)
                                {
                                    ownerwindow = window;
                                    break;
                                }
                            }
                            var se = new TradeSet() { Owner = ownerwindow };
                            se.ShowDialog();
                            break;
                        // Uses the same lock and login checks as FlashTrade but not the TradeFlag
                        // setting. It then opens the trade panel and forwards the model to the
                        // current trade container.
                        case MessageType.ForwardDealCfTrade:
                            if (CoreCache.Instance().IsTradeLocked)
                            {
                                return;
                            }
                            if (!CoreCache.Instance().CurrentUserInfo.ContainsKey(Keys.FUNDACCOUNT))
                            {
                                var ret = new Login() { Owner = (Window)this }.ShowDialog();
                                if (ret == null || ret == false)
                                {
                                    return;
                                }
                            }
                            var mwvm = DataContext as MainWindowViewModel;
                            if (mwvm != null)
                                mwvm.ShowTrade = true;
                            var model = (CrowdFundingQuoteModel)ctrlMessage.Data;
                            ContainerTrade.CurTradeContainer.ForwardCrowdFunding(model);
                            break;
                        // Same checks as ForwardDealCfTrade; the query model goes to the same
                        // ForwardCrowdFunding call.
                        case MessageType.ForwardDealCfSubscribe:
                            if (CoreCache.Instance().IsTradeLocked)
                            {
                                return;
                            }
                            if (!CoreCache.Instance().CurrentUserInfo.ContainsKey(Keys.FUNDACCOUNT))
                            {
                                var ret = new Login() { Owner = (Window)this }.ShowDialog();
                                if (ret == null || ret == false)
                                {
                                    return;
                                }
                            }
                            mwvm = DataContext as MainWindowViewModel;
                            if (mwvm != null)
                                mwvm.ShowTrade = true;
                            var qd = (CfItemQueryModel)ctrlMessage.Data;
                            ContainerTrade.CurTradeContainer.ForwardCrowdFunding(qd);
                            break;
                        // These three message types are accepted and ignored.
                        case MessageType.RefreshQureyCash:
                            break;
                        case MessageType.ShowCrowdFunding:
                            break;
                        case MessageType.HideCrowdFunding:
                            break;
                    }
                }));
        }
        #endregion

        #region 菜单事件相关
        /// <summary>
        /// The top menu taken from the window template.
        /// </summary>
        private TopMenu _topMenu;

        /// <summary>
        /// Toggles the trade panel. If no fund account is logged in, a modal login is shown first,
        /// and the toggle happens only if it succeeds.
        /// </summary>
        private void DoCollapseTradePanel()
        {
            if (!CoreCache.Instance().CurrentUserInfo.ContainsKey(Keys.FUNDACCOUNT))
            {
                var ret = new Login() { Owner = (Window)this }.ShowDialog();
                if (ret == null || ret == false)
                {
                    return;
                }
            }
            var me = DataContext as MainWindowViewModel;
            if (me != null)
                me.ShowTrade = !me.ShowTrade;
        }
        #endregion
      
        #region 收起交易面板
        /// <summary>
        /// Sets ShowTrade to the opposite of collapsed. When collapsing while trading is locked, it
        /// sends UnLockTrade through Messenger, which shows the order windows again and clears both
        /// lock views.
        /// </summary>
        private void CollapseTrade(bool collapsed)
        {
            var me = DataContext as MainWindowViewModel;
            if (me != null)
                me.ShowTrade = !collapsed;

            if (collapsed)
            {
                if (CoreCache.Instance().IsTradeLocked)
                {
                    Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.UnLockTrade, null));
                }
            }
        }
        #endregion

        #region 确认关闭
        /// <summary>
        /// Returns true only for Yes or OK from the close prompt.
        /// </summary>
        private bool ConfirmClose()
        {
            var ret = FXMessageManager.Instance().Show(CoreResource.GetString("ReadyClose"), CoreResource.GetString("Prompt"),
                MessageBoxButton.YesNo, MessageBoxImage.Question);

            if (ret != MessageBoxResult.Yes && ret != MessageBoxResult.OK)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region 关闭事件响应

        /// <summary>
        /// Cancelling the event keeps the window open. Settings are saved only after confirmation,
        /// and ViewNotify is disposed last.
        /// </summary>
        private void OnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            if (!ConfirmClose())
            {
                cancelEventArgs.Cancel = true;
                return;
            }
            SavePropertySettings();

            ViewNotify.Dispose();
        }
        #endregion

        #region onLoad事件

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var noticeView = new Notice() { Owner = this };
        }
        #endregion
        
        #region 退出前保存用户设置
        /// <summary>
        /// Saves the four settings stores and the portfolio marks. It is called after a settings
        /// upgrade and on close. Failures are logged as warnings, so closing continues.
        /// </summary>
        private void SavePropertySettings()
        {
            try
            {
                Base.Properties.Settings.Default.Save();
                Indicator.Properties.Settings.Default.Save();
                Quote.Properties.Settings.Default.Save();
                Settings.Default.Save();

                PortfolioManager.Instance().SaveMarked();
            }
            catch (Exception e)
            {
                WfLogger.Warn(e);
            }
        }
        #endregion


        /// <summary>
        /// MaxHeight is the container height minus the splitter row. For example, 800 minus 60
        /// gives 740, which MaximizeTrade uses as the full height.
        /// </summary>
        private void MainContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            TradePanel.MaxHeight = MainContainer.ActualHeight - SplitterGrid.ActualHeight;
        }
    }
}
