using System.Windows;

namespace Ralrorio.Expression.Controls
{
    /// <summary>
    /// 客户端各弹出窗口的基类。
    /// </summary>
    public class FXWindow : Window
    {
    }
}
