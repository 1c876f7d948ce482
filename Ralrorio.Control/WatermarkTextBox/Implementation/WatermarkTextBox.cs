/*
 * A TextBox that only adds a Watermark property of any object type; presenting it while the text
 * is empty is left to the default style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ralrorio.Control.WatermarkTextBox.Implementation
{
    /// <summary>
    /// 文本为空时显示水印的文本框。
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
        /// <summary>水印依赖属性。</summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register(
            "Watermark", typeof(object), typeof(WatermarkTextBox), new FrameworkPropertyMetadata(null));

        static WatermarkTextBox()
        {
            // Selects the default style keyed by this type instead of the plain TextBox style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WatermarkTextBox), new FrameworkPropertyMetadata(typeof(WatermarkTextBox)));
        }

        /// <summary>文本为空时显示的水印。</summary>
        public object Watermark
        {
            get { return GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }
    }
}
