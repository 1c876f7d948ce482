/*
 * Shows a borderless, topmost, centered splash window on its own STA thread with its own
 * dispatcher loop, so the window keeps repainting while the creating thread is busy loading. The
 * constructor blocks until the window, panel, text block and dispatcher exist and the window is
 * shown. Setting Message, SetContentObject and Dispose all marshal their work onto that
 * dispatcher. Dispose closes the window and then shuts the dispatcher down, which ends
 * Dispatcher.Run and lets the thread finish.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Ralrorio.Base.Splash
{
    /// <summary>
    /// 闪屏：无边框窗口，运行在自己的界面线程上，主线程加载时也能刷新；内容在上，加载信息在下
    /// </summary>
    internal class SplashScreen : ISplashScreen
    {
        private System.Windows.Window _window;

        private DockPanel _panel;

        private TextBlock _messageText;

        private Dispatcher _dispatcher;

        private string _message;

        public SplashScreen()
        {
            // Signalled only after _dispatcher is assigned and the window is shown; without this
            // wait, a Message set right after construction could find _dispatcher still null.
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                _messageText = new TextBlock { Margin = new Thickness(10, 4, 10, 8) };
                DockPanel.SetDock(_messageText, Dock.Bottom);
                _panel = new DockPanel();
                _panel.Children.Add(_messageText);
                _window = new System.Windows.Window
                {
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ShowInTaskbar = false,
                    Topmost = true,
                    Content = _panel
                };
                _dispatcher = Dispatcher.CurrentDispatcher;
                _window.Show();
                ready.Set();
                Dispatcher.Run();
            });
            thread.Name = "Splash";
            // Background, so a splash that is never disposed does not keep the process alive on
            // exit.
            thread.IsBackground = true;
            // WPF elements must be created and used on an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                // BeginInvoke returns at once, so the caller never waits on the splash thread; the
                // getter returns the cached field rather than the TextBlock, so it can be read
                // from any thread.
                _dispatcher.BeginInvoke(new Action(() => _messageText.Text = value));
            }
        }

        public void SetContentObject(Type contentType)
        {
            // Invoke waits for the control to be created and added, and an exception from creating
            // or casting it reaches the caller. The type needs a public parameterless constructor
            // and must derive from UIElement. Added after the message text, it fills the space
            // above it as the panel's last child.
            _dispatcher.Invoke(new Action(() => _panel.Children.Add((UIElement)Activator.CreateInstance(contentType))));
        }

        public void Dispose()
        {
            _dispatcher.Invoke(new Action(() => _window.Close()));
            // Runs only after the close has finished, since Invoke waited; shutting down ends
            // Dispatcher.Run on the splash thread.
            _dispatcher.InvokeShutdown();
        }
    }
}
