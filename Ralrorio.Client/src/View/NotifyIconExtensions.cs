using System.Windows;
using H.NotifyIcon;

namespace Ralrorio.Client.View
{
    /// <summary>
    /// NotifyView 对托盘图标气泡的操作
    /// </summary>
    public static class NotifyIconExtensions
    {
        /// <summary>
        /// 正在显示的自定义气泡；没有时为 null
        /// </summary>
        public static UIElement GetBalloonChild(this TaskbarIcon icon)
        {
            return icon.CustomBalloon == null ? null : icon.CustomBalloon.Child;
        }

        /// <summary>
        /// 重新开始气泡的关闭计时；托盘图标按显示气泡时给的时长计时，所给的时长与之相同
        /// </summary>
        public static void ChangeCloseTimer(this TaskbarIcon icon, int timeout)
        {
            icon.ResetBalloonCloseTimer();
        }
    }
}
