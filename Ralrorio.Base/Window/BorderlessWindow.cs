/*
 * Window base class that removes the system title bar and caps its size at the primary screen's
 * work area, so a maximized window leaves the taskbar visible.
 */
using System.Windows;

namespace Ralrorio.Base.Window
{
    /// <summary>
    /// 无边框窗口：没有系统标题栏，最大化时不遮住任务栏
    /// </summary>
    public class BorderlessWindow : System.Windows.Window
    {
        public BorderlessWindow()
        {
            SetRestoreStyle();
        }

        /// <summary>
        /// 恢复无边框样式：去掉系统标题栏，最大尺寸限于屏幕工作区
        /// </summary>
        public void SetRestoreStyle()
        {
            WindowStyle = WindowStyle.None;
            // The work area is read only when this runs, so if the taskbar moves or the resolution
            // changes, the old limits stay until SetRestoreStyle is called again.
            MaxWidth = SystemParameters.WorkArea.Width;
            MaxHeight = SystemParameters.WorkArea.Height;
        }
    }
}
