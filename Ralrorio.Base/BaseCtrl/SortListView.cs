/*
 * Catches click events bubbling up from column headers, works out a property name, and replaces
 * the items view's sorting with that single property. Two fields remember the last property and
 * direction so that a repeat click flips the order.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Ralrorio.Base.BaseCtrl
{
    /// <summary>
    /// 点击列头排序的列表：再次点击同一列时反向；排序属性取 SortGridViewColumn.SortPropertyName，否则取列的 DisplayMemberBinding 路径。
    /// 只排序视图，绑定的集合保持原序；SelectedIndex 是行在视图中的位置
    /// </summary>
    public class SortListView : ListView
    {
        private string _sortPropertyName;

        private ListSortDirection _sortDirection;

        public SortListView()
        {
            // GridViewColumnHeader derives from ButtonBase, so its clicks bubble to this handler;
            // other button clicks inside the list arrive too and are filtered out below.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnColumnHeaderClick));
        }

        private void OnColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            // The padding header fills the space to the right of the last column and has no column
            // to sort by.
            if (header == null || header.Column == null || header.Role == GridViewColumnHeaderRole.Padding)
            {
                return;
            }
            SortGridViewColumn sortColumn = header.Column as SortGridViewColumn;
            Binding binding = header.Column.DisplayMemberBinding as Binding;
            string propertyName = sortColumn != null && !string.IsNullOrEmpty(sortColumn.SortPropertyName)
                ? sortColumn.SortPropertyName
                : binding != null && binding.Path != null ? binding.Path.Path : null;
            if (string.IsNullOrEmpty(propertyName))
            {
                return;
            }
            // For example, clicking Price gives ascending, again gives descending, and again
            // ascending; clicking Name then restarts at ascending.
            _sortDirection = propertyName == _sortPropertyName && _sortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            _sortPropertyName = propertyName;
            // Clearing first keeps a single sort key, so the previous column's order is not kept
            // as a tie-breaker.
            Items.SortDescriptions.Clear();
            Items.SortDescriptions.Add(new SortDescription(propertyName, _sortDirection));
        }
    }
}
