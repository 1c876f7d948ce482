// MahApps.Metro 的替身（stubs/）：代替 MahApps.Metro.Controls.ControlsHelper。
// 只有客户端在 XAML 中设置的附加属性 CornerRadius，由 XML 命名空间
// http://metro.mahapps.com/winfx/xaml/controls 引用；模板可以读取它。
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    /// <summary>
    /// 控件的附加属性。
    /// </summary>
    public static class ControlsHelper
    {
        /// <summary>圆角附加属性。</summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached(
            "CornerRadius", typeof(CornerRadius), typeof(ControlsHelper), new FrameworkPropertyMetadata(new CornerRadius()));

        /// <summary>取圆角。</summary>
        public static CornerRadius GetCornerRadius(UIElement element)
        {
            return (CornerRadius)element.GetValue(CornerRadiusProperty);
        }

        /// <summary>设圆角。</summary>
        public static void SetCornerRadius(UIElement element, CornerRadius value)
        {
            element.SetValue(CornerRadiusProperty, value);
        }
    }
}
