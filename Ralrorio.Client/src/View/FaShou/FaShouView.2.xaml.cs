/*
 * Code-behind for FaShouView, a CommonQuoteView whose constructor only builds its XAML-declared
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using Ralrorio.Client.Common;

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// FaShouView.xaml 的交互逻辑
    /// </summary>
    public partial class FaShouView : CommonQuoteView
    {
        public FaShouView()
        {
            InitializeComponent();
        }

    }
}
