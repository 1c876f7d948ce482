// MahApps.Metro 的替身（stubs/）：代替 MahApps.Metro.Controls.MetroWindow。
// 客户端只把它用作 ExceptionWindow.xaml 的根元素，这里是一个普通的 Window。
using System.Windows;

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// Metro 风格窗口的替身：普通窗口。
    /// </summary>
    public class MetroWindow : Window
    {
    }
}
