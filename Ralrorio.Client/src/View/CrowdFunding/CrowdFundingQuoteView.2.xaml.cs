/*
 * Shows three switchable lists: crowdfunding items, intent-to-buy quotes and intent-to-sell
 * quotes. A horizontal menu, the Tab key or SetShowView picks one of them, and SelectViewByText
 * then makes that list visible, collapses the other two and asks that list's own view model for
 * fresh data. The helper methods always treat the visible list as the current one, and the wheel,
 * focus and sort handlers all act through them. Row buttons and context menu items forward the
 * chosen row through the MVVM Light messenger, or open its http/https link in the default browser.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.BaseCtrl;
using Ralrorio.Base.Common;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Model;

namespace Ralrorio.Client.View.CrowdFunding
{
    // CrowdFundingQuoteView.xaml 的交互逻辑
    public partial class CrowdFundingQuoteView
    {
        private CfItemQueryViewModel itemQueryViewModel;
        private CrowdFundingQuoteViewModel intentBuyViewModel;
        private CrowdFundingQuoteViewModel intentSellViewModel;
        /// <summary>
        /// Menu order fixes the meaning of an index: 0 is items, 1 is intent buy, 2 is intent sell,
        /// the same as _curMenuIndex and the _lastSortGridViewColumn slots.
        /// </summary>
        private List<string> menuList;
        /// <summary>
        /// Stays in 0..2; SelectViewByText and the Tab key set it, and OnRefresh and
        /// OnIsVisibleChanged read it.
        /// </summary>
        private int _curMenuIndex;
        //记录最后的排序GridViewColumn
        private SortGridViewColumn[] _lastSortGridViewColumn = new SortGridViewColumn[3];

        /// <summary>
        /// One direction is shared by all three lists, and it flips before each use, so the first
        /// header click sorts ascending.
        /// </summary>
        private ListSortDirection direction = ListSortDirection.Descending;

        /// <summary>
        /// Set to false while the pointer is over a row button, so a double click on that button
        /// does not also open the row's link.
        /// </summary>
        private bool canMouseDoubleClickItem = true;

        public CrowdFundingQuoteView()
        {
            InitializeComponent();

            itemQueryViewModel = new CfItemQueryViewModel();
            // Buy and sell use separate instances of the same view model type, so their results
            // stay apart.
            intentBuyViewModel = new CrowdFundingQuoteViewModel();
            intentSellViewModel = new CrowdFundingQuoteViewModel();
            CfItemListView.DataContext = itemQueryViewModel;
            IntentBuyListView.DataContext = intentBuyViewModel;
            IntentSellListView.DataContext = intentSellViewModel;

            _curMenuIndex = 0;
            horizontalMenu.MenuLength = 75d;
            menuList = new List<string> { CfItemMenuText, IntentBuyMenuText, IntentSellMenuText };
            horizontalMenu.Add(menuList);
            horizontalMenu.MenuSelected += horizontalMenu_MenuSelected;

            // Passing true for handledEventsToo lets this handler still run after the list's
            // scroll viewer has marked the wheel event handled.
            AddHandler(MouseWheelEvent, new MouseWheelEventHandler(MouseWheelHandler), true);

            // Each time the view becomes visible, the current tab reloads.
            IsVisibleChanged += OnIsVisibleChanged;
        }

        public void SetShowView(string parameter)
        {
            // The refresh parameters reload a tab only if it is the current one; otherwise nothing
            // happens, because selecting that tab later sends its own request.
            switch (parameter)
            {
                case BuyFlag:
                    horizontalMenu.Select(menuList[1]);
                    break;
                case SellFlag:
                    horizontalMenu.Select(menuList[2]);
                    break;
                case RefreshIntentBuyParam:
                    if (_curMenuIndex == 1)
                    {
                        // Calls the handler directly, so the request goes out again even though
                        // the tab is already selected.
                        horizontalMenu_MenuSelected(menuList[1]);
                    }
                    break;
                case RefreshIntentSellParam:
                    if (_curMenuIndex == 2)
                    {
                        horizontalMenu_MenuSelected(menuList[2]);
                    }
                    break;
            }
        }

        /// <summary>
        /// Picks the current list by Visibility and not by _curMenuIndex, with intent buy checked
        /// first; the item list is the fallback.
        /// </summary>
        private ListView GetCurListView()
        {
            if (IntentBuyListView.Visibility == Visibility.Visible)
            {
                return IntentBuyListView;
            }
            else if (IntentSellListView.Visibility == Visibility.Visible)
            {
                return IntentSellListView;
            }
            return CfItemListView;
        }

        /// <summary>
        /// Uses the same visibility order as GetCurListView, so each list keeps its own last sorted
        /// column.
        /// </summary>
        private SortGridViewColumn GetLastSortGridViewColumn()
        {
            if (IntentBuyListView.Visibility == Visibility.Visible)
            {
                return _lastSortGridViewColumn[1];
            }
            else if (IntentSellListView.Visibility == Visibility.Visible)
            {
                return _lastSortGridViewColumn[2];
            }
            return _lastSortGridViewColumn[0];
        }

        /// <summary>
        /// Writes to the slot that GetLastSortGridViewColumn would read for the list that is
        /// visible now.
        /// </summary>
        private void SetLastSortGridViewColumn(SortGridViewColumn sortGridViewColumn)
        {
            if (IntentBuyListView.Visibility == Visibility.Visible)
            {
                _lastSortGridViewColumn[1] = sortGridViewColumn;
            }
            else if (IntentSellListView.Visibility == Visibility.Visible)
            {
                _lastSortGridViewColumn[2] = sortGridViewColumn;
            }
            else
            {
                _lastSortGridViewColumn[0] = sortGridViewColumn;
            }
        }

        private void MouseWheelHandler(object sender, MouseWheelEventArgs e)
        {
            // A positive Delta moves the selection up, for example from 3 to 2; at 0 it stays.
            if (e.Delta > 0)
            {
                if (GetCurListView().SelectedIndex > 0)
                {
                    GetCurListView().SelectedIndex--;
                    DoFocus();
                }
            }
            else
            {
                // With nothing selected (-1) and at least one item, this moves the selection to 0;
                // with an empty list, -1 < -1 is false and nothing changes.
                if (GetCurListView().SelectedIndex < GetCurListView().Items.Count - 1)
                {
                    GetCurListView().SelectedIndex++;
                    DoFocus();
                }
            }
        }

        /// <summary>
        /// Focuses the container of the selected row so keyboard focus follows the wheel; a row
        /// whose container has not been generated yields null and is skipped.
        /// </summary>
        private void DoFocus()
        {
            if (GetCurListView().SelectedIndex >= 0 &&
                GetCurListView().SelectedIndex <= GetCurListView().Items.Count - 1)
            {
                var listViewItem =
                    GetCurListView().ItemContainerGenerator.ContainerFromIndex(GetCurListView().SelectedIndex) as
                    ListViewItem;
                if (listViewItem != null)
                {
                    listViewItem.Focus();
                }
            }
        }

        /// <summary>
        /// Switches the view first and then marks the text in the menu; SetShowView also calls it
        /// to force a reload.
        /// </summary>
        public void horizontalMenu_MenuSelected(string text)
        {
            SelectViewByText(text);
            horizontalMenu.Select(text);
        }

        /// <summary>
        /// Text that matches none of the three menu texts changes nothing. Each branch shows one
        /// list, collapses the other two, records the index and sends a request.
        /// </summary>
        private void SelectViewByText(string text)
        {
            if (text == CfItemMenuText)
            {
                CfItemListView.Visibility = Visibility.Visible;
                CfItemListView.Focus();

                IntentBuyListView.Visibility = Visibility.Collapsed;
                IntentSellListView.Visibility = Visibility.Collapsed;
                _curMenuIndex = 0;

                itemQueryViewModel.SendRequestItemQuery();
            }
            else if (text == IntentBuyMenuText)
            {
                CfItemListView.Visibility = Visibility.Collapsed;
                IntentBuyListView.Visibility = Visibility.Visible;
                IntentBuyListView.Focus();

                IntentSellListView.Visibility = Visibility.Collapsed;
                _curMenuIndex = 1;

                intentBuyViewModel.SendRequestCfSubrogation(null, BuyFlag, BuyFlag, BuyFlag, DefaultQueryType);
            }
            else if (text == IntentSellMenuText)
            {
                CfItemListView.Visibility = Visibility.Collapsed;
                IntentSellListView.Visibility = Visibility.Visible;
                IntentSellListView.Focus();
                IntentBuyListView.Visibility = Visibility.Collapsed;

                _curMenuIndex = 2;

                // Differs from the buy request only in the second argument, SellFlag.
                intentSellViewModel.SendRequestCfSubrogation(null, SellFlag, BuyFlag, BuyFlag, DefaultQueryType);
            }
        }

        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            // Only clicks raised by a column header are handled, and only on columns of type
            // SortGridViewColumn.
            var headerClicked = e.OriginalSource as GridViewColumnHeader;
            if (headerClicked == null)
            {
                return;
            }

            var column = headerClicked.Column as SortGridViewColumn;
            if (column == null)
            {
                return;
            }

            // The padding header is the filler to the right of the last column and is not
            // sortable.
            if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                //重置上次排序GridViewColumn标题样式
                if (GetLastSortGridViewColumn() != null)
                {
                    // Puts the previous column's header back to the default template before
                    // marking the new one.
                    GetLastSortGridViewColumn().HeaderTemplate =
                        TryFindResource(DefaultHeaderTemplateKey) as DataTemplate;
                }

                direction = direction == ListSortDirection.Ascending
                    ? ListSortDirection.Descending
                    : ListSortDirection.Ascending;
                if (direction == ListSortDirection.Ascending)
                {
                    column.HeaderTemplate = TryFindResource(AscendingHeaderTemplateKey) as DataTemplate;
                }
                else
                {
                    column.HeaderTemplate = TryFindResource(DescendingHeaderTemplateKey) as DataTemplate;
                }
                SetLastSortGridViewColumn(column);
                // The sorted property comes from the column's SortPropertyName.
                Sort(column.SortPropertyName, direction);
            }
        }

        private void Sort(string sortBy, ListSortDirection direction)
        {
            // Sorts the default collection view of the current list's ItemsSource, so the sort
            // order lasts as long as that view.
            var dataView = CollectionViewSource.GetDefaultView(GetCurListView().ItemsSource) as ListCollectionView;
            // Clears any sort descriptions so that only the custom comparer orders the items, and
            // Refresh then applies it.
            dataView.SortDescriptions.Clear();
            dataView.CustomSort = new NaturalComparer(sortBy, direction, NaturalComparerOptions.RomanNumbers);
            dataView.Refresh();
        }

        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only the item list reacts to a double click, but the event is always marked handled.
            if (CfItemListView.Visibility == Visibility.Visible)
            {
                if (canMouseDoubleClickItem && CfItemListView.SelectedItem is CfItemQueryModel)
                {
                    var item = (CfItemQueryModel)CfItemListView.SelectedItem;
                    try
                    {
                        OpenCfUrl(item.CfUrl);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Only absolute http or https URLs go to Process.Start, which opens them with the default
        /// handler; any other string is ignored without a message.
        /// </summary>
        private static void OpenCfUrl(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                Process.Start(uri.AbsoluteUri);
            }
        }

        private void Buy_OnClick(object sender, RoutedEventArgs e)
        {
            // The row's DataContext is passed as is; if it is not a CrowdFundingQuoteModel, null
            // is sent.
            var strXd = ((Button)sender).DataContext as CrowdFundingQuoteModel;
            Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ForwardDealCfTrade, strXd));
        }

        private void Sell_OnClick(object sender, RoutedEventArgs e)
        {
            // Sends the same message type as Buy_OnClick; the receiver gets the row's quote model.
            var strXd = ((Button)sender).DataContext as CrowdFundingQuoteModel;
            Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ForwardDealCfTrade, strXd));
        }

        private void SubscribeSupport_OnClick(object sender, RoutedEventArgs e)
        {
            // Marked handled first so the click does not reach the row underneath.
            e.Handled = true;
            var item = ((Button)sender).DataContext as CfItemQueryModel;
            // Selects the row whose button was pressed, so the list highlight matches the item
            // being forwarded.
            CfItemListView.SelectedItem = item;
            Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ForwardDealCfSubscribe, item));
        }

        private void ItemInfo_OnClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            // Selects the clicked row before opening its link, just as SubscribeSupport_OnClick
            // does.
            var item = ((Button)sender).DataContext as CfItemQueryModel;

            if (item != null)
            {
                try
                {
                    CfItemListView.SelectedItem = item;
                    OpenCfUrl(item.CfUrl);
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void Button_OnMouseEnter(object sender, MouseEventArgs e)
        {
            canMouseDoubleClickItem = false;
        }

        private void Button_OnMouseLeave(object sender, MouseEventArgs e)
        {
            canMouseDoubleClickItem = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Tab cycles 0→1→2→0 through the menu and is always handled, so it never moves focus
            // between controls.
            switch (e.Key)
            {
                case Key.Tab:
                    if (menuList.Count > 0)
                    {
                        _curMenuIndex = (_curMenuIndex + 1) % menuList.Count;
                        horizontalMenu.Select(menuList[_curMenuIndex]);
                    }
                    e.Handled = true;
                    return;
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Context menu items are told apart by reference against the named elements.
            if (sender == this.RefreshItemList)
            {
                itemQueryViewModel.SendRequestItemQuery();
            }
            else if (sender == this.RefreshIntentBuyList)
            {
                intentBuyViewModel.SendRequestCfSubrogation(null, BuyFlag, BuyFlag, BuyFlag, DefaultQueryType);
            }
            else if (sender == this.RefreshIntentSellList)
            {
                intentSellViewModel.SendRequestCfSubrogation(null, SellFlag, BuyFlag, BuyFlag, DefaultQueryType);
            }
            else if (sender == this.ItemDetailInfo)
            {
                // Opens the link of the selected item row only when that row is a
                // CfItemQueryModel.
                var item = CfItemListView.SelectedItem as CfItemQueryModel;
                if (item != null)
                {
                    try
                    {
                        OpenCfUrl(item.CfUrl);
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
            else if (sender == this.SubscribeSupport)
            {
                Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ForwardDealCfSubscribe,
                    CfItemListView.SelectedItem));
            }
            else if (sender == this.IntentBuy)
            {
                // Forwards the row selected in the intent-sell list, which may be null.
                Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ForwardDealCfTrade,
                    IntentSellListView.SelectedItem));
            }
            else if (sender == this.IntentSell)
            {
                // Forwards the row selected in the intent-buy list.
                Messenger.Default.Send(CtrlMessage.CreateMessage(MessageType.ForwardDealCfTrade,
                    IntentBuyListView.SelectedItem));
            }
        }

        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            // Picks the list to reload by _curMenuIndex, not by visibility.
            if (_curMenuIndex == 0)
            {
                itemQueryViewModel.SendRequestItemQuery();
            }
            else if (_curMenuIndex == 1)
            {
                intentBuyViewModel.SendRequestCfSubrogation(null, BuyFlag, BuyFlag, BuyFlag, DefaultQueryType);
            }
            else if (_curMenuIndex == 2)
            {
                intentSellViewModel.SendRequestCfSubrogation(null, SellFlag, BuyFlag, BuyFlag, DefaultQueryType);
            }
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Reloads only when the view becomes visible; hiding it does nothing.
            if ((bool)e.NewValue)
            {
                SelectViewByText(menuList[_curMenuIndex]);
            }
        }
    }
}
