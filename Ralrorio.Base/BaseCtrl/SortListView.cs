using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Ralrorio.Base.BaseCtrl
{
    /// <summary>
    /// 点击列头排序的列表：再次点击同一列时反向；排序属性取 SortGridViewColumn.SortPropertyName，否则取列的 DisplayMemberBinding 路径。
    /// 绑定的集合本身按序重排，SelectedIndex 仍是该行在集合中的位置
    /// </summary>
    public class SortListView : ListView
    {
        private string _sortPropertyName;

        private ListSortDirection _sortDirection;

        public SortListView()
        {
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnColumnHeaderClick));
        }

        private void OnColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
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
            _sortDirection = propertyName == _sortPropertyName && _sortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            _sortPropertyName = propertyName;
            SortDescription sort = new SortDescription(propertyName, _sortDirection);
            IList source = ItemsSource as IList;
            if (source == null || source.IsReadOnly || source.IsFixedSize)
            {
                Items.SortDescriptions.Clear();
                Items.SortDescriptions.Add(sort);
                return;
            }
            // The order comes from a view over a copy; the rows are then moved in the bound collection
            ListCollectionView sorted = new ListCollectionView(source.Cast<object>().ToList());
            sorted.SortDescriptions.Add(sort);
            int index = 0;
            foreach (object item in sorted)
            {
                int current = index;
                while (!ReferenceEquals(source[current], item))
                {
                    current++;
                }
                if (current != index)
                {
                    source.RemoveAt(current);
                    source.Insert(index, item);
                }
                index++;
            }
        }
    }
}
