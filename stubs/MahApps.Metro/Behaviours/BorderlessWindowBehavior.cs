// MahApps.Metro 的替身（stubs/）：代替 MahApps.Metro.Behaviours.BorderlessWindowBehavior。
// 客户端的主窗口在 OnApplyTemplate 中附加它；这里用 WPF 的 WindowChrome 去掉系统边框与标题栏，
// 窗口仍可拖动边缘改变大小。
using System.Windows;
using System.Windows.Interactivity;
using System.Windows.Shell;

namespace MahApps.Metro.Behaviours
{
    /// <summary>
    /// 无边框窗口行为。
    /// </summary>
    public class BorderlessWindowBehavior : Behavior<Window>
    {
        /// <summary>
        /// 附加到窗口时去掉系统边框。
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            WindowChrome.SetWindowChrome(AssociatedObject, new WindowChrome
            {
                CaptionHeight = 0,
                GlassFrameThickness = new Thickness(0),
                ResizeBorderThickness = new Thickness(4)
            });
        }
    }
}
