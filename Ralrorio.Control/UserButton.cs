/*
 * A Button subclass that adds four plain dependency properties, a corner radius, a Marked flag, a
 * brush for the marked state and a text, none with change callbacks, so how they are drawn is left
 * to the default style chosen in the static constructor. Defaults are a zero corner radius, not
 * marked, a SteelBlue brush and null text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Ralrorio.Control
{
    /// <summary>
    /// 页签式按钮：可设圆角与文字，被标记（Marked）时以 MarkedBackground 为底色。
    /// </summary>
    public class UserButton : Button
    {
        /// <summary>圆角依赖属性。</summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
            "CornerRadius", typeof(CornerRadius), typeof(UserButton), new FrameworkPropertyMetadata(new CornerRadius()));

        /// <summary>标记依赖属性。</summary>
        public static readonly DependencyProperty MarkedProperty = DependencyProperty.Register(
            "Marked", typeof(bool), typeof(UserButton), new FrameworkPropertyMetadata(false));

        /// <summary>标记时底色依赖属性。</summary>
        public static readonly DependencyProperty MarkedBackgroundProperty = DependencyProperty.Register(
            "MarkedBackground", typeof(Brush), typeof(UserButton), new FrameworkPropertyMetadata(Brushes.SteelBlue));

        /// <summary>文字依赖属性。</summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(UserButton), new FrameworkPropertyMetadata(null));

        static UserButton()
        {
            // Without this override the control would use the ordinary Button style, whose
            // template knows nothing of the added properties.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(UserButton), new FrameworkPropertyMetadata(typeof(UserButton)));
        }

        /// <summary>圆角。</summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>是否被标记（选中的页签）。</summary>
        public bool Marked
        {
            get { return (bool)GetValue(MarkedProperty); }
            // Setting Marked only changes the stored value; any switch to MarkedBackground has to
            // come from the style's template or triggers.
            set { SetValue(MarkedProperty, value); }
        }

        /// <summary>标记时的底色。</summary>
        public Brush MarkedBackground
        {
            get { return (Brush)GetValue(MarkedBackgroundProperty); }
            set { SetValue(MarkedBackgroundProperty, value); }
        }

        /// <summary>按钮文字，未设 Content 时显示。</summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
