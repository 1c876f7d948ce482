/*
 * Splash content control whose type App passes to the splash screen; it only loads its XAML.
 */
namespace Ralrorio.Client
{
    using System.Windows.Controls;

    /// <summary>
    /// CustomSplashScreen.xaml 的交互逻辑
    /// </summary>
    public partial class CustomSplashScreen : UserControl
    {
        public CustomSplashScreen()
        {
            InitializeComponent();
        }
    }
}
