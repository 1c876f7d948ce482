/*
 * Base window that, after the normal close handling, disposes its DataContext when that object
 * implements IDisposable.
 */
using System;
using System.Windows;

namespace Ralrorio.Expression.Controls
{
    /// <summary>
    /// 客户端各弹出窗口的基类。
    /// </summary>
    public class FXWindow : Window
    {
        /// <summary>
        /// 窗口关闭时释放其视图模型（DataContext），关闭的窗口不再接收应答
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            (DataContext as IDisposable)?.Dispose();
        }
    }
}
