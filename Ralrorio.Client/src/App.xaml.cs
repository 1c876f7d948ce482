/*
 * Starts the client in two phases and then locks it when idle. First it shows a splash screen and
 * blocks the UI thread while a background STA thread checks for updates. If an update is needed
 * the process is killed; otherwise the main window is shown. Two dispatcher timers then watch for
 * idleness: one samples the cursor every second, and the other fires once after the app has been
 * inactive for the lock time. Either timer sends a LockTrade message when the current user info
 * has a "trader" key and trading is not already locked.
 */
namespace Ralrorio.Client
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Threading;

    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;

    using Ralrorio.Base.Splash;
    using Ralrorio.Base.Common;
    using Ralrorio.Base.Util;
    using Ralrorio.Update.Component;

    using Ralrorio.Client.Core;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 更新检查结果，为true需要更新程序，为false不需要更新
        /// </summary>
        private bool? _checkResult;

        /// <summary>
        /// 主窗口
        /// </summary>
        private MainWindow _mainWindow;

        /// <summary>
        /// 需要更新，为true的时候不自动启动主窗口
        /// </summary>
        private bool _needUpdate;

        /// <summary>
        /// Splash 界面
        /// </summary>
        private ISplashScreen _splashViewModel;

        /// <summary>
        /// 程序启动函数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            Thread.CurrentThread.Name = "Client";
            //主窗口关闭后，程序退出
            Current.ShutdownMode = ShutdownMode.OnMainWindowClose;

            DispatcherUnhandledException += App_DispatcherUnhandledException;
            //捕获未处理的异常
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;

            // This must run on the UI thread before anything uses DispatcherHelper, such as
            // ExceptionWindow.SetMessage, because it captures this thread's dispatcher.
            DispatcherHelper.Initialize();
            try
            {
                //启动闪屏
                _splashViewModel = SplashScreenManager.CreateSplashScreen();
                _splashViewModel.SetContentObject(typeof(CustomSplashScreen));

                // OnUpdate blocks until the update check answers. The main window is built only
                // when no update is needed, and it receives ShowLoadInfo so it can report loading
                // progress on the splash screen.
                if (OnUpdate(e))
                {
                    _needUpdate = true;
                }
                else
                {
                    _mainWindow = new MainWindow(ShowLoadInfo);
                }
            }
            finally
            {
                // Runs on both paths, and also when building the main window throws, so the splash
                // never outlives startup.
                if (_splashViewModel != null)
                    _splashViewModel.Dispose();
            }
            //如果需要更新程序，则将关闭主程序
            if (_needUpdate)
            { //更新后关闭程序
                // Kill ends the process at once and skips normal WPF shutdown; the return stops
                // the timer setup below.
                Process.GetCurrentProcess().Kill();
                return;
            }

            //否则，直接启动主窗口
            Current.MainWindow = _mainWindow;
            _mainWindow.Show();

            // Seeds the last cursor position so the first tick compares against the real position
            // rather than (0,0).
            mousePosition = GetMousePoint();
            mousePositionTimer = new DispatcherTimer();
            mousePositionTimer.Tick += new EventHandler(MousePositionTimedEvent);
            // A one-second tick means checkCount counts roughly the seconds without cursor
            // movement.
            mousePositionTimer.Interval = new TimeSpan(0,0,1);
            mousePositionTimer.Start();
            // Clamped to the range 60 to 600000 seconds; for example, a setting of 30 becomes 60.
            // Only the deactivation timer uses the clamped value, while MousePositionTimedEvent
            // compares against the raw setting.
            lockTimeSecond = Client.Properties.Settings.Default.LockTime;
            if (lockTimeSecond < 60)
            {
               lockTimeSecond = 60 ;
            }
            if (lockTimeSecond > 1000 * 600)
            {
                lockTimeSecond = 1000 * 600;
            }
            // Not started here; Application_Deactivated starts it when a trader loses focus.
            deactivatedTimer = new DispatcherTimer();
            deactivatedTimer.Tick +=new EventHandler( deactivatedTimer_Tick);
            deactivatedTimer.Interval = new TimeSpan(0, 0, lockTimeSecond);

            // Subscribed after both timers exist, because both handlers use them.
            this.Activated +=new EventHandler(Application_Activated);
            this.Deactivated +=new EventHandler(Application_Deactivated);
           
        }

        /// <summary>
        /// 未处理异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="unhandledExceptionEventArgs"></param>
        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // If the thrown object is not an Exception, nothing is logged or shown.
            var exception = unhandledExceptionEventArgs.ExceptionObject as Exception;
            if (exception != null)
            {
                WfLogger.Error(exception);
                // Only for a terminating exception: the innermost message is shown modally, and
                // the process is killed once the window closes.
                if (unhandledExceptionEventArgs.IsTerminating)
                {
                    var window = new ExceptionWindow { Owner = this.MainWindow };
                    window.SetMessage(WfUtil.GetMostInnerException(exception).Message);
                    window.ShowDialog();
                    Process.GetCurrentProcess().Kill();
                }
            }
        }

        /// <summary>
        /// 处理未捕获异常
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                WfLogger.Error("首次捕获未捕获异常 thread:DispatcherUnhandled" + System.Environment.NewLine + WfLogger.GetExceptionMessage(e.Exception));

                // The innermost message goes out through the default messenger to whoever
                // registered for NotificationMessage. Setting Handled keeps the application
                // running.
                Messenger.Default.Send(new NotificationMessage(WfUtil.GetMostInnerException(e.Exception).Message));
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 保证打开的窗口唯一
        /// </summary>
        private void EnsureOneInstance()
        {
            try
            {
                // A count above 1 means another process with this name runs alongside this one.
                // Failures are logged as warnings and startup continues.
                var processes = Process.GetProcesses().Count(process => process.ProcessName == "Sample.Exchange.Client");
                if (processes > 1)
                {
                    MessageBox.Show("程序已经启动", "示例公司", MessageBoxButton.OK, MessageBoxImage.Error);
                    // 结束本次程序的启动
                    Process.GetCurrentProcess().Kill();
                }
            }
            catch (Exception e)
            {
                WfLogger.Warn(e);
            }
        }



        /// <summary>
        /// 显示加载状态
        /// </summary>
        /// <param name="msg"></param>
        private void ShowLoadInfo(string msg)
        {
            // Messages are dropped when no splash screen exists.
            if (_splashViewModel != null)
                _splashViewModel.Message = msg;
        }


        /// <summary>
        /// 执行更新
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool OnUpdate(StartupEventArgs e = null)
        {
            // The status is shown before the bypass test, so the splash shows it on both paths.
            ShowLoadInfo("更新程序...");

            // The BYPASSUPDATE command-line argument skips the check and reports that no update is
            // needed.
            if (e != null && e.Args.Contains("BYPASSUPDATE"))
                return false;

            var t = new Thread(OnCheck);
            // WPF UI needs an STA thread, so the check can create windows. Marking it as a
            // background thread stops it from keeping the process alive.
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            //阻塞当前线程，来等待检查结果
            while (!_checkResult.HasValue)
            {
                // The UI thread stays blocked, polling every 100 ms, until OnCheck stores a result
                // in the shared field.
                Thread.Sleep(100);
            }
            return _checkResult.Value;
        }

        /// <summary>
        /// 检查更新，弹出提示窗口
        /// </summary>
        private void OnCheck()
        {
            var checkUpdate = new CheckUpdate();
            // The result lands in the nullable field that OnUpdate polls; this assignment is what
            // ends its wait.
            _checkResult = checkUpdate.DoCheck("", "");
        }
        /// <summary>
        /// Two sequential ints matching the native POINT that GetCursorPos fills with screen
        /// coordinates.
        /// </summary>
        private struct MPoint
        {
            public MPoint(int x, int y) { X = x; Y = y; }
            public readonly int X ;
            public readonly int Y;
        }
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool GetCursorPos(out MPoint mpt);
        /// <summary>
        /// A tick with no cursor movement increments checkCount; when the count reaches the
        /// LockTime setting it resets and may lock. For example, with a LockTime of 300, about 300
        /// motionless seconds trigger the lock. The count restarts even when the user is not a
        /// trader.
        /// </summary>
        private void MousePositionTimedEvent(System.Object sender, System.EventArgs e)
        {

            if (!HaveUsedTo())
            {

                checkCount++;
                if (checkCount >= Client.Properties.Settings.Default.LockTime)
                {
                    checkCount =0;
                    if (CoreCache.Instance().CurrentUserInfo.ContainsKey("trader") && !CoreCache.Instance().IsTradeLocked)
                    {
                        // Polling pauses around the send so no idle tick runs while handlers of
                        // the lock message are still working.
                        mousePositionTimer.Stop();

                        Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.LockTrade, null));

                        mousePositionTimer.Start();
                    }
                }
                
            }
            else
            {
                //有操作回到正常监测状态
                checkCount = 0;
            }
        }


        /// <summary>
        /// A one-shot timer: it stops itself on the first tick and clears the idle count before
        /// applying the same lock condition as cursor polling.
        /// </summary>
        void deactivatedTimer_Tick(object sender, EventArgs e)
        {
            deactivatedTimer.Stop();
            checkCount = 0;
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("trader") && !CoreCache.Instance().IsTradeLocked)
            {
                mousePositionTimer.Stop();

                Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.LockTrade, null));

                mousePositionTimer.Start();
            }
        }
        /// <summary>
        /// This default is replaced by the clamped setting in OnStartup.
        /// </summary>
        private int lockTimeSecond = 1800;
        /// <summary>
        /// Regaining focus restarts cursor polling from zero and cancels any pending deactivation
        /// lock.
        /// </summary>
        void Application_Activated(object sender, EventArgs e)
        {
            //激活时，重新开始计数
            checkCount = 0;
            mousePositionTimer.Start();
            deactivatedTimer.Stop();
        }
        void Application_Deactivated(object sender, EventArgs e)
        {
            // Only for an unlocked trader does losing focus switch from cursor polling to a single
            // countdown of lockTimeSecond. Otherwise polling continues.
            if (CoreCache.Instance().CurrentUserInfo.ContainsKey("trader") && !CoreCache.Instance().IsTradeLocked)
            {
                mousePositionTimer.Stop();
                deactivatedTimer.Interval = new TimeSpan(0, 0, lockTimeSecond);
                deactivatedTimer.Start();

            }
        }
        
        /// <summary>
        /// Returns true and stores the new position when the cursor has moved since the last
        /// sample. Only cursor movement counts as use.
        /// </summary>
        private bool HaveUsedTo()
        { 
            Point p = GetMousePoint();
            if (p == mousePosition)
            {
                return false;
            }

            mousePosition = p;
            return true;
        }
        public Point GetMousePoint()
        {
            MPoint p;

            // p is zero-initialised before the native call fills it; the result becomes a WPF
            // Point in screen pixels.
            p = new MPoint();
            GetCursorPos(out p);
            return new Point(p.X, p.Y);

        }
        /// <summary>
        /// Reset by activity, activation, the deactivation tick and each lock attempt.
        /// </summary>
        private int checkCount =0;
        private DispatcherTimer deactivatedTimer;
        private Point mousePosition;
        private DispatcherTimer mousePositionTimer;
    }
}
