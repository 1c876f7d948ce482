/*
 * Shows a modal message dialog built in code and returns the button the user chose. Show moves
 * itself onto the UI thread, passes text and caption through CoreResource.GetString, picks an
 * owner window and runs the private FXMessageBox with ShowDialog. The dialog lays itself out from
 * the button set, icon and trade direction, starts Result at the value for a window closed without
 * a click, and overwrites it from whichever button is clicked.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ralrorio.Base.Core;

namespace Ralrorio.Expression.Controls
{
    /// <summary>
    /// 消息框管理：以模态对话框显示提示，返回用户按下的按钮。
    /// </summary>
    public class FXMessageManager
    {
        /// <summary>
        /// Created once with the type, so every caller of Instance() gets the same object, which
        /// carries no per-call state.
        /// </summary>
        private static readonly FXMessageManager instance = new FXMessageManager();

        /// <summary>
        /// 获取唯一实例。
        /// </summary>
        public static FXMessageManager Instance()
        {
            return instance;
        }

        /// <summary>
        /// 显示消息框。
        /// </summary>
        /// <param name="text">消息内容，或 Strings 中的键</param>
        /// <param name="caption">标题，或 Strings 中的键</param>
        /// <param name="button">按钮组合</param>
        /// <param name="icon">图标</param>
        /// <param name="direction">买卖方向，决定顶部色条</param>
        /// <param name="owner">所属窗口；为 null 时取当前激活的窗口，没有则取主窗口</param>
        /// <returns>用户按下的按钮；直接关闭时，有取消按钮为 Cancel，是/否为 No，否则为 OK</returns>
        public MessageBoxResult Show(string text, string caption = "提示", MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.None, MsgDirection direction = MsgDirection.None, Window owner = null)
        {
            // 通讯线程上的调用转到界面线程显示，与 MessageBox 一样可在任意线程调用。
            var dispatcher = Application.Current.Dispatcher;
            if (!dispatcher.CheckAccess())
            {
                // Invoke is synchronous: the calling thread waits until the user closes the
                // dialog, then gets the result of the re-entered Show, which now passes the check.
                return dispatcher.Invoke(() => Show(text, caption, button, icon, direction, owner));
            }

            // A key is looked up as CoreResource.GetString does; plain text is shown as it is.
            text = CoreResource.GetString(text ?? "");
            // A null text or caption is treated as an empty string before the lookup.
            caption = CoreResource.GetString(caption ?? "");

            if (owner == null)
            {
                // The active window is preferred so the box sits over the window in use; with none
                // active the main window is taken, and owner can still end up null.
                owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
                        ?? Application.Current.MainWindow;
            }

            var box = new FXMessageBox(text, caption, button, icon, direction);
            // 只有已显示过的窗口才能做所属窗口。
            if (owner != null && owner.IsVisible)
            {
                box.Owner = owner;
                // Without an owner the box keeps the CenterScreen placement set in its
                // constructor.
                box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            // Blocks until the box closes, either by a button setting DialogResult or by the
            // window being closed directly.
            box.ShowDialog();
            // Result is returned rather than DialogResult, because DialogResult is false for both
            // Cancel and No.
            return box.Result;
        }

        /// <summary>
        /// 消息对话框。
        /// </summary>
        private class FXMessageBox : FXWindow
        {
            /// <summary>
            /// Starts at the no-click value chosen in the constructor; only a button click changes
            /// it.
            /// </summary>
            public MessageBoxResult Result { get; private set; }

            public FXMessageBox(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MsgDirection direction)
            {
                Title = caption;
                // Size follows content within 260 to 520 wide, so long text wraps inside the
                // TextBlock instead of widening the window.
                SizeToContent = SizeToContent.WidthAndHeight;
                ResizeMode = ResizeMode.NoResize;
                ShowInTaskbar = false;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
                MinWidth = 260;
                MaxWidth = 520;

                if (button == MessageBoxButton.OKCancel || button == MessageBoxButton.YesNoCancel)
                {
                    Result = MessageBoxResult.Cancel;
                }
                else
                {
                    Result = button == MessageBoxButton.YesNo ? MessageBoxResult.No : MessageBoxResult.OK;
                }

                var buttons = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(12, 0, 12, 12)
                };
                // Buttons appear left to right in this order; the first one added is made the
                // default (Enter) button just below, so OK or Yes gets it in every set.
                switch (button)
                {
                    case MessageBoxButton.OK:
                        buttons.Children.Add(CreateButton("确定", MessageBoxResult.OK));
                        break;
                    case MessageBoxButton.OKCancel:
                        buttons.Children.Add(CreateButton("确定", MessageBoxResult.OK));
                        buttons.Children.Add(CreateButton("取消", MessageBoxResult.Cancel));
                        break;
                    case MessageBoxButton.YesNo:
                        buttons.Children.Add(CreateButton("是", MessageBoxResult.Yes));
                        buttons.Children.Add(CreateButton("否", MessageBoxResult.No));
                        break;
                    case MessageBoxButton.YesNoCancel:
                        buttons.Children.Add(CreateButton("是", MessageBoxResult.Yes));
                        buttons.Children.Add(CreateButton("否", MessageBoxResult.No));
                        buttons.Children.Add(CreateButton("取消", MessageBoxResult.Cancel));
                        break;
                }
                ((Button)buttons.Children[0]).IsDefault = true;

                // The icon is docked left and added first; the TextBlock, added last, fills the
                // remaining space because a DockPanel fills with its last child by default.
                var body = new DockPanel { Margin = new Thickness(16) };
                var mark = CreateIcon(icon);
                if (mark != null)
                {
                    DockPanel.SetDock(mark, Dock.Left);
                    body.Children.Add(mark);
                }
                body.Children.Add(new TextBlock
                {
                    Text = text,
                    TextWrapping = TextWrapping.Wrap,
                    VerticalAlignment = VerticalAlignment.Center
                });

                var root = new DockPanel();
                // Adds a 4-pixel strip on top, red for Buy and green for any other non-None
                // direction; None adds no strip.
                if (direction != MsgDirection.None)
                {
                    var strip = new Border
                    {
                        Height = 4,
                        Background = direction == MsgDirection.Buy ? Brushes.Red : Brushes.Green
                    };
                    DockPanel.SetDock(strip, Dock.Top);
                    root.Children.Add(strip);
                }
                // Child order matters: the strip and buttons are docked first, and body is added
                // last so it takes the space left between them.
                DockPanel.SetDock(buttons, Dock.Bottom);
                root.Children.Add(buttons);
                root.Children.Add(body);
                Content = root;
            }

            private Button CreateButton(string text, MessageBoxResult result)
            {
                // IsCancel lets Esc press the Cancel button; sets without Cancel have no such
                // button.
                var button = new Button
                {
                    Content = text,
                    MinWidth = 72,
                    Margin = new Thickness(8, 0, 0, 0),
                    IsCancel = result == MessageBoxResult.Cancel
                };
                button.Click += (sender, e) =>
                {
                    Result = result;
                    // Setting DialogResult on a window shown with ShowDialog closes it; OK and Yes
                    // give true, Cancel and No false.
                    DialogResult = result != MessageBoxResult.Cancel && result != MessageBoxResult.No;
                };
                return button;
            }

            /// <summary>
            /// Builds a 32-pixel coloured circle with a white glyph; None and any other value
            /// return null, and the caller then adds no icon.
            /// </summary>
            private static FrameworkElement CreateIcon(MessageBoxImage icon)
            {
                string glyph;
                Brush brush;
                switch (icon)
                {
                    case MessageBoxImage.Error:
                        glyph = "×";
                        brush = Brushes.Firebrick;
                        break;
                    case MessageBoxImage.Warning:
                        glyph = "!";
                        brush = Brushes.DarkOrange;
                        break;
                    case MessageBoxImage.Question:
                        glyph = "?";
                        brush = Brushes.SteelBlue;
                        break;
                    case MessageBoxImage.Information:
                        glyph = "i";
                        brush = Brushes.SteelBlue;
                        break;
                    default:
                        return null;
                }
                // The right margin separates the icon from the text, and top alignment keeps it at
                // the top when the text wraps over several lines.
                var mark = new Grid { Width = 32, Height = 32, Margin = new Thickness(0, 0, 12, 0), VerticalAlignment = VerticalAlignment.Top };
                mark.Children.Add(new System.Windows.Shapes.Ellipse { Fill = brush });
                mark.Children.Add(new TextBlock
                {
                    Text = glyph,
                    Foreground = Brushes.White,
                    FontSize = 20,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                });
                return mark;
            }
        }
    }
}
