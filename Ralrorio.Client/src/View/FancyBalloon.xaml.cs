using System.Windows;
using System.Windows.Controls;

namespace Ralrorio.Client.View
{
    /// <summary>
    /// FancyBalloon.xaml 的交互逻辑：托盘图标上弹出的提示气泡
    /// </summary>
    public partial class FancyBalloon : UserControl
    {
        public static readonly DependencyProperty BalloonTextProperty =
            DependencyProperty.Register("BalloonText", typeof(string), typeof(FancyBalloon), new PropertyMetadata(string.Empty));

        public FancyBalloon()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 气泡中显示的文字
        /// </summary>
        public string BalloonText
        {
            get { return (string)GetValue(BalloonTextProperty); }
            set { SetValue(BalloonTextProperty, value); }
        }
    }
}
