/*
 * Runs a quote screen with three tabs: a crowdfunding item list and two intent lists. Each list is
 * bound to its own view model, which fetches its rows when asked. The menu, the Tab key,
 * SetShowView and the view becoming visible all end in SelectViewByText. It shows one list, hides
 * the other two, records the tab index and sends that list's query. The current list is read from
 * the lists' Visibility, and the wheel, sort and sort-arrow helpers follow it. Row buttons and
 * context menu items either open an item's web page in the browser or send the item through the
 * MVVM Light messenger as a subscribe or trade message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Ralrorio.Base.Common;
using Ralrorio.Expression;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using Ralrorio.Base.BaseCtrl;
using System.Windows;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.Common;
using GalaSoft.MvvmLight.Messaging;

namespace Ralrorio.Client.View.CrowdFunding
{
    public partial class CrowdFundingQuoteView : CommonQuoteView
    {
        private CfItemQueryViewModel itemQueryViewModel;
        private CrowdFundingQuoteViewModel intentBuyViewModel;
        private CrowdFundingQuoteViewModel intentSellViewModel;
        /// <summary>
        /// The order of this list fixes the tab indices 0, 1 and 2. _curMenuIndex, Tab cycling and
        /// the slots of the sort-column array all use these indices.
        /// </summary>
        private List<String> menuList;
        /// <summary>
        /// Index of the shown tab. SelectViewByText keeps it in step with the visible list, and it
        /// is reused to restore the tab when the view becomes visible again.
        /// </summary>
        private int _curMenuIndex;
        /// <summary>
        /// One direction shared by all three lists and flipped on every header click. Because it
        /// starts as Descending, the first click sorts ascending. A click in another list carries
        /// on from the last flip rather than starting over.
        /// </summary>
        private ListSortDirection direction = ListSortDirection.Descending;
        /// <summary>
        /// Last sorted column of each list: slot 0 is the crowdfunding list, 1 is intent buy and 2
        /// is intent sell. It is kept so that column's arrow can be hidden when a different column
        /// is sorted.
        /// </summary>
        private SortGridViewColumn[] _lastSortGridViewColumn = new SortGridViewColumn[3];

        private bool canMouseDoubleClickItem = true;  //用来判断是否双击Item

        public CrowdFundingQuoteView()
        {
            InitializeComponent();
            itemQueryViewModel = new CfItemQueryViewModel();
            // Both intent lists use the same view model type. They differ only in the arguments
            // their refresh requests pass.
            intentBuyViewModel = new CrowdFundingQuoteViewModel();
            intentSellViewModel = new CrowdFundingQuoteViewModel();

            CfItemListView.DataContext = itemQueryViewModel;
            IntentBuyListView.DataContext = intentBuyViewModel;
            IntentSellListView.DataContext = intentSellViewModel;

            _curMenuIndex = 0;
            horizontalMenu.MenuLength = 75;
            menuList = new List<string>() { "众筹", "求购", "求卖" };
            horizontalMenu.Add(menuList);
            horizontalMenu.MenuSelected += horizontalMenu_MenuSelected;
            // handledEventsToo is true, so the wheel still reaches MouseWheelHandler after a
            // list's own scrolling has marked the event handled.
            this.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(MouseWheelHandler), true);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(OnIsVisibleChanged);
        }

        /// <summary>
        /// 报表被替换时连同三个列表的视图模型一起注销，它们不再接收应答
        /// </summary>
        public override void UnRegister()
        {
            itemQueryViewModel.Dispose();
            intentBuyViewModel.Dispose();
            intentSellViewModel.Dispose();
            base.UnRegister();
        }

        /// <summary>
        /// "求购" and "求卖" switch tabs through the menu. "公募" and "私募" only reload when tab 1 or tab
        /// 2, respectively, is already shown. Any other value does nothing.
        /// </summary>
        public void SetShowView(String parameter)
        {
            switch (parameter)
            {
                case "求购":
                    horizontalMenu.Select(menuList[1]);
                    break;
                case "求卖":
                    horizontalMenu.Select(menuList[2]);
                    break;
                case "公募":
                    if (_curMenuIndex == 1)
                    { horizontalMenu_MenuSelected(menuList[1]); }
                    break;
                case "私募":
                    if (_curMenuIndex == 2)
                    { horizontalMenu_MenuSelected(menuList[2]); }
                    break;
            }
        }

        private ListView GetCurListView()  //得到当前ListVIew
        {
            // Visibility alone decides the result. When neither intent list is visible, the
            // crowdfunding list is returned.
            if (IntentBuyListView.Visibility == Visibility.Visible)
                return IntentBuyListView;
            else if (IntentSellListView.Visibility == Visibility.Visible)
                return IntentSellListView;
            else
                return CfItemListView;
        }
        private SortGridViewColumn GetLastSortGridViewColumn()  //得到上次的GrdiViewColumn
        {
            // Uses the same visibility test as GetCurListView, so the slot always matches the list
            // being sorted.
            if (IntentBuyListView.Visibility == Visibility.Visible)
            {
                return _lastSortGridViewColumn[1];
            }
            else if (IntentSellListView.Visibility == Visibility.Visible)
            {
                return _lastSortGridViewColumn[2];
            }
            else
            {
                return _lastSortGridViewColumn[0];
            }
        }
        private void SetLastSortGridViewColumn(SortGridViewColumn sortGridViewColumn) //保存当次的GridViewColumn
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
                _lastSortGridViewColumn[0] = sortGridViewColumn;
        }

        // 当前ListView的ListViewItem标选项移动
        private void MouseWheelHandler(object sender, MouseWheelEventArgs e)
        {
            // A positive Delta moves the selection up one row, for example from index 3 to 2, and
            // stops at 0. Otherwise the selection moves down and stops at the last row: with 5
            // items it stops at index 4, and with no selection (-1) it moves to 0.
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
                if (GetCurListView().SelectedIndex < GetCurListView().Items.Count - 1)
                {
                    GetCurListView().SelectedIndex++;
                    DoFocus();
                }

            }
        }
        private void DoFocus()
        {
            if (GetCurListView().SelectedIndex >= 0 &&
                GetCurListView().SelectedIndex <= GetCurListView().Items.Count - 1)
            {
                // The container is null for rows that have not been generated, and then focus is
                // left where it is.
                var item = GetCurListView().ItemContainerGenerator.ContainerFromIndex(
                    GetCurListView().SelectedIndex) as ListViewItem;

                if (item != null)
                {
                    item.Focus();
                }
            }
        }

        #region 菜单栏选择
        /// <summary>
        /// Public so that SetShowView can reuse it. It both switches the list and moves the menu's
        /// highlight to the tab.
        /// </summary>
        public void horizontalMenu_MenuSelected(String text)
        {
            SelectViewByText(text);
            horizontalMenu.Select(text);
        }

        private void SelectViewByText(String text)
        {
            // A text matching none of the three tabs leaves every list and the index unchanged.
            // Each tab switch also sends a fresh query, so the shown rows are reloaded every time.
            if (text == "众筹")
            {
                CfItemListView.Visibility = Visibility.Visible;
                CfItemListView.Focus();
                // GetCurListView depends on only one list being Visible, so every branch hides the
                // other two lists.
                IntentBuyListView.Visibility = Visibility.Hidden;
                IntentSellListView.Visibility = Visibility.Hidden;
                _curMenuIndex = 0;

                itemQueryViewModel.SendRequestItemQuery();
            }
            else if (text == "求购")
            {
                CfItemListView.Visibility = Visibility.Hidden;
                IntentBuyListView.Visibility = Visibility.Visible;
                IntentBuyListView.Focus();
                IntentSellListView.Visibility = Visibility.Hidden;
                _curMenuIndex = 1;
                intentBuyViewModel.SendRequestCfSubrogation(null, "求购", "求购", "求购", "ALL");
            }
            else if (text == "求卖")
            {
                CfItemListView.Visibility = Visibility.Hidden;
                IntentSellListView.Visibility = Visibility.Visible;
                IntentSellListView.Focus();
                IntentBuyListView.Visibility = Visibility.Hidden;
                _curMenuIndex = 2;
                // Differs from the intent buy request only in its second argument.
                intentSellViewModel.SendRequestCfSubrogation(null, "求卖", "求购", "求购", "ALL");
            }
        }
        #endregion

        #region 可排序的GridView
        //点击GridViewColumnHeaderClicked事件响应函数
        private void GridViewColumnHeaderClickedHandler(object sender, RoutedEventArgs e)
        {
            var headerClicked =
                e.OriginalSource as GridViewColumnHeader;
            // Clicks on anything other than a header, or on a column that is not a
            // SortGridViewColumn, are ignored.
            if (headerClicked == null)
            {
                return;
            }
            var sortGridViewColumn = headerClicked.Column as SortGridViewColumn;
            if (sortGridViewColumn == null)
            {
                return;
            }
            // The Padding header is the filler to the right of the last column and has no data to
            // sort.
            if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
            {
                // Hides the arrow on this list's previously sorted column before drawing the new
                // one. If the same column is clicked again, its arrow is simply redrawn.
                if (GetLastSortGridViewColumn() != null)
                {
                    GetLastSortGridViewColumn().HeaderTemplate =
                        TryFindResource("arrowhidden") as DataTemplate;
                }
                direction = (direction == ListSortDirection.Ascending) ?
                    ListSortDirection.Descending : ListSortDirection.Ascending;
                if (direction == ListSortDirection.Ascending)
                {
                    sortGridViewColumn.HeaderTemplate =
                        TryFindResource("arrowup") as DataTemplate;
                }
                else
                {
                    sortGridViewColumn.HeaderTemplate =
                        TryFindResource("arrowdown") as DataTemplate;
                }
                SetLastSortGridViewColumn(sortGridViewColumn);
                Sort(sortGridViewColumn.SortPropertyName, direction);
            }
        }

        //根据被点击的GridView对listview进行排序
        private void Sort(string sortBy, ListSortDirection direction)
        {
            var dataView =
              (ListCollectionView)CollectionViewSource.GetDefaultView(GetCurListView().ItemsSource);
            // Clears description-based sorting so that only the custom comparer orders the rows.
            dataView.SortDescriptions.Clear();
            // Orders rows by the column's SortPropertyName using natural comparison with the
            // RomanNumbers option. Refresh then reapplies the order to the current list.
            var comparer = new NaturalComparer(sortBy, direction, NaturalComparerOptions.RomanNumbers);
            dataView.CustomSort = comparer;
            dataView.Refresh();
        }
  
        #endregion

        //ListViewItem鼠标双击消息相应
        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // canMouseDoubleClickItem is false while the pointer is over a row button. This stops
            // a double click on a button from also opening the item page.
            if (CfItemListView.Visibility == Visibility.Visible && canMouseDoubleClickItem
                && CfItemListView.SelectedItem is CfItemQueryModel)
            {
                CfItemQueryModel cfModel = CfItemListView.SelectedItem as CfItemQueryModel;
                try
                {
                    // Any exception from starting the browser is swallowed, so a failed launch
                    // leaves the view running.
                    OpenItemUrl(cfModel.CfUrl);
                }
                catch (Exception)
                {
                }
            }
            e.Handled = true;
        }

        //买入
        private void Buy_OnClick(object sender, RoutedEventArgs e)
        {
            // Buy and Sell both send the same trade-forward message, carrying the clicked row's
            // quote model.
            CrowdFundingQuoteModel model = (sender as Button).DataContext as CrowdFundingQuoteModel;
            Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardDealCfTrade, model));
        }

        //卖出
        private void Sell_OnClick(object sender, RoutedEventArgs e)
        {
            CrowdFundingQuoteModel model = (sender as Button).DataContext as CrowdFundingQuoteModel;
            Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardDealCfTrade, model));
        }

        //申购
        private void SubscribeSupport_OnClick(object sender, RoutedEventArgs e)
        {
            // Marking the click handled keeps it from reaching the row. The row is then selected
            // so the selection matches the item being forwarded.
            e.Handled = true;
            CfItemQueryModel model = (sender as Button).DataContext as CfItemQueryModel;
            CfItemListView.SelectedItem = model;
            Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardDealCfSubscribe, model));
        }
        //项目详情
        private void ItemInfo_OnClick(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            CfItemQueryModel model = ((sender as Button)).DataContext as CfItemQueryModel;
            if (model != null)
            {
                try
                {
                    CfItemListView.SelectedItem = model;
                    OpenItemUrl(model.CfUrl);
                }
                catch (Exception)
                {

                }
            }

        }

        //用浏览器打开项目详情网址
        private static void OpenItemUrl(string url)
        {
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri) &&
                (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                System.Diagnostics.Process.Start(uri.AbsoluteUri);
            }
        }

        //鼠标停在申购和项目详情按钮上的负责处理
        private void Button_OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Set when the pointer enters a row button and cleared when it leaves.
            // ListViewItem_MouseDoubleClick reads it.
            canMouseDoubleClickItem = false;
        }

        private void Button_OnMouseLeave(object sender, MouseEventArgs e)
        {
            canMouseDoubleClickItem = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Tab:
                    if (menuList.Count > 0)
                    {
                        // Cycles the tabs 0 → 1 → 2 → 0, since (2 + 1) % 3 is 0.
                        _curMenuIndex = (_curMenuIndex + 1) % menuList.Count;
                        horizontalMenu.Select(menuList[_curMenuIndex]);
                    }
                    // Handled even when the list is empty, so Tab never moves keyboard focus out
                    // of this view.
                    e.Handled = true;
                    break;

                default:
                    break;
            }
        }

        //右键菜单监听
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Context menu items are matched by reference against the named menu elements. A
            // sender matching none of them does nothing.
            if (sender == RefreshItemList)
            {
                itemQueryViewModel.SendRequestItemQuery();
            }
            else if (sender == RefreshIntentBuyList)
            {
                intentBuyViewModel.SendRequestCfSubrogation(null, "求购", "求购", "求购", "ALL");
            }
            else if (sender == RefreshIntentSellList)
            {
                intentSellViewModel.SendRequestCfSubrogation(null, "求卖", "求购", "求购", "ALL");
            }
            else if (sender == ItemDetailInfo)
            {
                CfItemQueryModel cfModel = CfItemListView.SelectedItem as CfItemQueryModel;
                if (cfModel != null)
                {
                    try
                    {
                        OpenItemUrl(cfModel.CfUrl);
                    }
                    catch (Exception)
                    {

                    }
                }

            }
            else if (sender == SubscribeSupport)
            {
                // Sends the selected crowdfunding item, which may be null if no row is selected.
                Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardDealCfSubscribe, CfItemListView.SelectedItem));
            }
            else if (sender == IntentBuy)
            {
                Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardDealCfTrade, IntentSellListView.SelectedItem));
            }
            else if (sender == IntentSell)
            {
                Messenger.Default.Send<CtrlMessage>(CtrlMessage.CreateMessage(MessageType.ForwardDealCfTrade, IntentBuyListView.SelectedItem));
            }
        }

        //刷新
        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            // Picks the list from _curMenuIndex rather than from Visibility. SelectViewByText
            // keeps the two in agreement.
            if (_curMenuIndex == 0)
                itemQueryViewModel.SendRequestItemQuery();
            else if (_curMenuIndex == 1)
                intentBuyViewModel.SendRequestCfSubrogation(null, "求购", "求购", "求购", "ALL");
            else if (_curMenuIndex == 2)
                intentSellViewModel.SendRequestCfSubrogation(null, "求卖", "求购", "求购", "ALL");
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On becoming visible, the tab shown last is selected again and its query is resent. A
            // change to hidden does nothing.
            if ((bool)e.NewValue)
            {
                SelectViewByText(menuList[_curMenuIndex]);
            }
        }

    }
}
