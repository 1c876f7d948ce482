/*
 * Code-behind for a savings-bond pickup view that only loads its XAML layout and holds no other
 * logic.
 */
using Ralrorio.Client.Common;
using System.Windows.Controls;

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// 储蓄国债提货视图
    /// </summary>
    public partial class TiHuoView : CommonQuoteView
    {
        public TiHuoView()
        {
            InitializeComponent();
        }
    }
}
