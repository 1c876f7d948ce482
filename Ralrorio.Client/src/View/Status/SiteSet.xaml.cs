/*
 * Code-behind for a window that lists sites in a data grid. The row context menu enables its
 * entries according to the selected row's connection state. A double-click runs the view model's
 * Connect command on the selected row, and Escape closes the window.
 */
using System.Windows;
using System.Windows.Input;
using Ralrorio.Expression.Controls;
using Ralrorio.Client.ViewModel;
using System.Windows.Controls;

namespace Ralrorio.Client.View.Status
{
    /// <summary>
    /// SiteSet.xaml 的交互逻辑
    /// </summary>
    public partial class SiteSet
    {
        public SiteSet()
        {
            InitializeComponent();
            // With the index at -1 no row starts selected, so opening the context menu leaves its
            // items as they are until a row is chosen.
            this.SiteSetDataGrid.SelectedIndex = -1;
        }

        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            var menu = (ContextMenu)this.SiteSetDataGrid.Resources["menu"];
            var current = this.SiteSetDataGrid.SelectedItem;
            // Items 0 and 2 are kept opposite: a connected row enables only item 2, and a
            // disconnected row enables only item 0.
            if (current != null)
            {
                // Read by reflection, so the selected row must expose a bool IsConnected property or
                // this throws.
                if ((bool)current.GetType().GetProperty("IsConnected").GetValue(current, null))
                {
                    ((MenuItem)menu.Items[0]).IsEnabled = false;
                    ((MenuItem)menu.Items[2]).IsEnabled = true;
                }
                else
                {
                    ((MenuItem)menu.Items[0]).IsEnabled = true;
                    ((MenuItem)menu.Items[2]).IsEnabled = false;
                }
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    e.Handled = true;
                    this.Close();
                    break;
            }

            base.OnKeyDown(e);
        }

        private void DataGridItem_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click triggers the command. If the DataContext is not a
            // CommSetViewModel, the click is ignored.
            if (e.ClickCount == 2)
            {
                var vm = this.DataContext as CommSetViewModel;
                if (vm != null)
                {
                    vm.Connect.Execute(this.SiteSetDataGrid.SelectedItem);
                }
            }
        }
    }
}
