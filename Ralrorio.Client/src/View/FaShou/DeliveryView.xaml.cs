/*
 * A WPF view for delivery applications: it reads stock code, product code, address, postcode,
 * contact and telephone from text boxes, checks them, and asks DeliveryViewModel to submit them. A
 * list below the form is filled page by page. Becoming visible runs the first-page command, and
 * scrolling the list's vertical scrollbar near its end runs the next-page or search-next-page
 * command, chosen by IsAllProduct. Row buttons either prefill the form or ask to cancel, depending
 * on the row's Status. Two marked buttons switch between the product list and the delivery
 * history.
 */
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Control;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// DeliveryView.xaml 的交互逻辑
    /// </summary>
    public partial class DeliveryView : Ralrorio.Client.Common.CommonQuoteView
    {
        /// <summary>
        /// The one view model instance, created in the constructor and also used as DataContext, so
        /// bindings and code-behind read and write the same object.
        /// </summary>
        private DeliveryViewModel ViewModel
        {
            get;
            set;
        }

        public DeliveryView()
        {

            InitializeComponent();

            this.ViewModel = new DeliveryViewModel();
            this.DataContext = this.ViewModel;
            // The same UniqueId is the token for the DialogMessage registration below, so
            // MvvmLight delivers only messages sent with that token to this view.
            this.ViewModel.UniqueId = UniqueId;

            Messenger.Default.Register<DialogMessage>(this, UniqueId, (dlgmsg) =>
            {
                // The dialog is posted through SynContext rather than shown inline; the user's
                // choice is then handed back through the message's callback.
                SynContext.Post(state =>
                {
                    MessageBoxResult result = FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None, null);
                    dlgmsg.ProcessCallback(result);
                }, null);
            });

            // Reloads the first page each time the view becomes visible; hiding it (NewValue
            // false) does nothing.
            this.IsVisibleChanged += (sender, e) =>
            {
                if ((bool)e.NewValue)
                {
                    ViewModel.FirstPageCmd.Execute(null);
                }
            };

            // Loaded can fire more than once, so the null check on the cached scrollViewer keeps
            // the scrollbar hookup to the first load.
            listViewDelivery.Loaded += (sender, args) =>
            {
                if (scrollViewer == null)
                {
                    // With an empty name this returns the first ScrollViewer with no Name, in
                    // depth-first order.
                    scrollViewer = GetScrollViewer(listViewDelivery, "");
                    var scrollBars = GetVisualChildCollection<ScrollBar>(listViewDelivery);
                    foreach (var sb in scrollBars)
                    {
                        if (sb.Orientation == Orientation.Vertical)
                        {
                            // Removing before adding keeps at most one ScrollBar_ValueChanged
                            // handler on each vertical scrollbar.
                            sb.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(this.ScrollBar_ValueChanged);
                            sb.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.ScrollBar_ValueChanged);
                        }
                    }
                }
            };
        }

        /// <summary>
        /// All six boxes are copied to the view model first, then checked in a fixed order: stock
        /// code, product code, address (non-empty, then HasChinese), telephone (non-empty, then
        /// format), contact. The first failure shows an error and returns. The request is sent only
        /// if every check passes; the postcode is copied but never checked.
        /// </summary>
        private void OK_ButtonClick(object sender, RoutedEventArgs e)
        {
            ViewModel.StockCode = StockCodeTextBox.Text;
            ViewModel.ProductCode = ProductCodeTextBox.Text;
            ViewModel.Address = AddressTextBox.Text;
            ViewModel.PostCode = PostCodeTextBox.Text;
            ViewModel.Contact = ContactTextBox.Text;
            ViewModel.Telephone = TelephoneTextBox.Text;

            if (string.IsNullOrEmpty(ViewModel.StockCode))
            {
                FXMessageManager.Instance().Show("请输入股东代码",
                        CoreResource.GetString("消息"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrEmpty(ViewModel.ProductCode))
            {
                FXMessageManager.Instance().Show("请输入产品代码",
                        CoreResource.GetString("消息"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrEmpty(ViewModel.Address))
            {
                FXMessageManager.Instance().Show("请输入寄送地址",
                        CoreResource.GetString("消息"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (!Base.Util.CommonUtil.HasChinese(ViewModel.Address))
            {
                FXMessageManager.Instance().Show("寄送地址请输入中文",
                        CoreResource.GetString("消息"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrEmpty(ViewModel.Telephone))
            {
                FXMessageManager.Instance().Show("请输入电话号码",
                        CoreResource.GetString("消息"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // A number passes if either the telephone check or the mobile check accepts it.
            if (!Base.Util.CommonUtil.IsTelephone(ViewModel.Telephone) && !Base.Util.CommonUtil.IsMobile(ViewModel.Telephone))
            {
                FXMessageManager.Instance().Show("请输入正确的电话号码格式",
                        CoreResource.GetString("消息"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            if (string.IsNullOrEmpty(ViewModel.Contact))
            {
                FXMessageManager.Instance().Show("请输入联系人",
                             CoreResource.GetString("消息"), MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            ViewModel.SendRequestDeliveryApply();
        }


        private void ButtonOperation_OnClick(object sender, RoutedEventArgs e)
        {
            // CommandParameter holds the row's 1-based Index, its load position, so the model is
            // DeliveryItemCollection[rowNo - 1]; a header sort leaves the collection in load order.
            int rowNo = Convert.ToInt32((sender as Button).CommandParameter);
            var model = ViewModel.GetModel(rowNo - 1);
            // Status "0" or "2" loads the row's codes into the form for a new application; "10"
            // asks to cancel; any other status does nothing.
            if (model.Status == "0" || model.Status == "2")
            {
                ViewModel.StockCode = model.StockCode;
                ViewModel.ProductCode = model.ProductCode;

                // The row is selected by item: SelectedIndex counts in the sorted view.
                listViewDelivery.SelectedItem = model;

                // A collapsed close button means the panel is shut (see
                // StoryboardClose_Completed), so the open animation is started; the buttons swap
                // only when it completes.
                if (ButtonClosePanel.Visibility == Visibility.Collapsed)
                {
                    ButtonOpenPanel_OnClick(null, null);
                }

                // Stock and product codes are already filled, so focus starts at the address.
                AddressTextBox.Focus();

                return;
            }

            if (model.Status == "10")
            {
                ViewModel.SendRequestCancelDeliveryApply(model);
            }
        }
        /// <summary>
        /// 动态获取后更多的客户端列表要加载更多
        /// </summary>
        private void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Loads more once the bottom of the viewport is within 10 units of the content's end.
            // Example: extent 1000 and viewport 400 give offset 590 → 590+400+10 = 1000 ≥ 1000, so
            // it loads; offset 589 gives 999 and does not.
            if ((scrollViewer.VerticalOffset + scrollViewer.ViewportHeight + 10) >= (scrollViewer.ExtentHeight))
            {
                // IsAllProduct is set by the all-products, refresh and search handlers, so paging
                // continues the same kind of list.
                if (ViewModel.IsAllProduct)
                {
                    ViewModel.NextPageCmd.Execute(null);
                }
                else
                {
                    ViewModel.SearchNextPageCmd.Execute(null);
                }
            }
        }

        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            // Refresh acts on whichever tab is marked; if neither is marked nothing happens.
            if (buttonPruductInfo.Marked)
            {
                ViewModel.IsAllProduct = true;
                ViewModel.RefreshPageCmd.Execute(null);
            }
            else if (buttonHisTihuo.Marked)
            {
                ViewModel.SendSpQueryDeliveryApply();
            }
        }

        private void AllProductButton_OnClick(object sender, RoutedEventArgs e)
        {
            ViewModel.IsAllProduct = true;
            ViewModel.IsEnableBtn = false;
            ViewModel.RefreshPageCmd.Execute(null);
        }

        private void SearchButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Clearing IsAllProduct makes later scroll loads use SearchNextPageCmd instead of
            // NextPageCmd.
            ViewModel.IsAllProduct = false;
            ViewModel.SearchPageCmd.Execute(null);
        }

        private void StoryboardClose_Completed(object sender, EventArgs e)
        {
            // The open and close buttons swap only when an animation finishes, so during it the
            // old button stays visible.
            ButtonOpenPanel.Visibility = System.Windows.Visibility.Visible;
            ButtonClosePanel.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void StoryboardOpen_Completed(object sender, EventArgs e)
        {
            ButtonOpenPanel.Visibility = System.Windows.Visibility.Collapsed;
            ButtonClosePanel.Visibility = System.Windows.Visibility.Visible;
        }

        private void ButtonClosePanel_OnClick(object sender, RoutedEventArgs e)
        {
            (FindResource("StoryboardClose") as Storyboard).Begin();
        }

        private void ButtonOpenPanel_OnClick(object sender, RoutedEventArgs e)
        {
            (FindResource("StoryboardOpen") as Storyboard).Begin();
        }

        /// <summary>
        /// 响应键盘
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus stock code → product code → address → telephone → postcode →
            // contact. On contact it submits and returns to stock code. Only Enter is marked
            // handled; other keys pass through.
            if (e.Key == Key.Enter)
            {
                if (sender == StockCodeTextBox)
                {
                    ProductCodeTextBox.Focus();
                }
                else if (sender == ProductCodeTextBox)
                {
                    AddressTextBox.Focus();
                }
                else if (sender == AddressTextBox)
                {
                    TelephoneTextBox.Focus();
                }
                else if (sender == TelephoneTextBox)
                {
                    PostCodeTextBox.Focus();
                }
                else if (sender == PostCodeTextBox)
                {
                    ContactTextBox.Focus();
                }
                else if (sender == ContactTextBox)
                {
                    OK_ButtonClick(null, null);
                    // Focus returns to the stock code whether or not the checks in OK_ButtonClick
                    // passed.
                    StockCodeTextBox.Focus();
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Set once by the listViewDelivery Loaded handler and read by ScrollBar_ValueChanged.
        /// </summary>
        private ScrollViewer scrollViewer;
        /// <summary>
        /// 获取滚动条
        /// </summary>
        private ScrollViewer GetScrollViewer(DependencyObject dpObj, string name)
        {
            // Depth-first, pre-order search: a ScrollViewer whose name does not match is still
            // searched inside. Returns null if none matches.
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(dpObj) - 1; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(dpObj, i);
                var temp = child as ScrollViewer;
                if (temp != null)
                {
                    if (temp.Name == name) return temp;
                }

                temp = GetScrollViewer(child, name);

                if (temp != null) return temp;
            }
            return null;
        }

        /// <summary>
        /// 动态获取集合
        /// </summary>
        public static List<T> GetVisualChildCollection<T>(object parent) where T : UIElement
        {
            // Collects every descendant of type T. It does not search inside a match, so a T
            // nested in another T is not added.
            List<T> visualCollection = new List<T>();

            GetVisualChildCollection(parent as DependencyObject, visualCollection);

            return visualCollection;
        }

        /// <summary>
        /// 动态获取集合
        /// </summary>
        private static void GetVisualChildCollection<T>(DependencyObject parent, List<T> visualCollection) where T : UIElement
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);

                if (child is T)
                {
                    visualCollection.Add(child as T);
                }
                else if (child != null)
                {
                    GetVisualChildCollection(child, visualCollection);
                }
            }
        }

        /// <summary>
        /// Switches between the product tab and the history tab by their Marked flags and panel
        /// visibility. Choosing history sends a new history query every time; choosing products
        /// only shows the panels without reloading.
        /// </summary>
        private void QueryClick(object sender, RoutedEventArgs e)
        {
            UserButton btn = sender as UserButton;

            if (btn == buttonPruductInfo)
            {
                buttonPruductInfo.Marked = true;
                buttonHisTihuo.Marked = false;
                proructInfoSearchStackPanel.Visibility = Visibility.Visible;
                proructInfoBorder.Visibility = Visibility.Visible;
                historyDeliveryBorder.Visibility = Visibility.Collapsed;
            }
            else if (btn == buttonHisTihuo)
            {
                buttonPruductInfo.Marked = false;
                buttonHisTihuo.Marked = true;
                proructInfoSearchStackPanel.Visibility = Visibility.Collapsed;
                proructInfoBorder.Visibility = Visibility.Collapsed;
                historyDeliveryBorder.Visibility = Visibility.Visible;
                ViewModel.SendSpQueryDeliveryApply();
            }
        }
    }
}
