/*
 * Code-behind for a pick-up form with three switchable tabs: a position list, a position-detail
 * list and an application query list. The tab buttons and the refresh button choose which
 * ViewModelPickUp request runs. Row buttons copy a row into the form and open the slide-in panel,
 * and submit validates the form before calling RequestPickUpApply. The detail list's vertical
 * scroll bar loads further pages near the bottom. Dialog messages sent under this view's UniqueId
 * are shown through FXMessageManager via SynContext.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Base.Core;
using Ralrorio.Base.Util;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Control;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Quote.Core;

namespace Ralrorio.Client.View.FaShou {
    /// <summary>
    /// PickUpView.xaml 的交互逻辑
    /// </summary>
    public partial class PickUpView : CommonQuoteView {
        public PickUpView() {
            InitializeComponent();

            // The view model gets this view's UniqueId, the same token the DialogMessage
            // registration below listens on, so only messages sent with that token reach this
            // view.
            ViewModelPickUp.UniqueId = UniqueId;

            // The message box is shown inside SynContext.Post, so this handler returns before the
            // box opens; the box's result is then handed back through ProcessCallback.
            Messenger.Default.Register<DialogMessage>(this, UniqueId, dlgmsg => SynContext.Post(state => {
                var result = FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon, MsgDirection.None);
                dlgmsg.ProcessCallback(result);
            }, null));

            // Each time the view becomes visible it switches back to the position tab, which also
            // requests positions, and asks for user info with an empty argument.
            IsVisibleChanged += (sender, e) => {
                if ((bool)e.NewValue) {
                    QueryClick(ButtonPosition, null);
                    CoreComm.Instance().ReqQueryUserInfo("");
                }
            };

          

            // The scroll viewer and scroll bars exist only once the list's template is in the
            // visual tree, so they are looked up on Loaded; after the first successful lookup, the
            // null check skips later Loaded events.
            ListViewPositionDetail.Loaded += (sender, args) => {
                if (_scrollViewer == null) {
                    _scrollViewer = GetScrollViewer(ListViewPositionDetail, "");
                    foreach (var scrollBar in GetVisualChildCollection<ScrollBar>(ListViewPositionDetail)) {
                        if (scrollBar != null && scrollBar.Orientation == Orientation.Vertical) {
                            // Removing the handler before adding it keeps it attached only once,
                            // even if this runs again for the same scroll bar.
                            scrollBar.ValueChanged -= ScrollBar_ValueChanged;
                            scrollBar.ValueChanged += ScrollBar_ValueChanged;
                        }
                    }
                }
            };
        }

        /// <summary>
        /// The first unnamed ScrollViewer inside ListViewPositionDetail, read by
        /// ScrollBar_ValueChanged to measure how close the list is to its bottom.
        /// </summary>
        private ScrollViewer _scrollViewer;
       
        /// <summary>
        /// Loads the next page when the viewport's bottom is within 10 units of the content's end:
        /// with extent 500 and viewport 200, offset 290 gives 500 &gt;= 500 and fires, while offset
        /// 289 does not. It fires on each value change inside that band; IsAllProduct selects
        /// NextPageCmd, otherwise SearchNextPageCmd runs.
        /// </summary>
        private void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            if (_scrollViewer.VerticalOffset + _scrollViewer.ViewportHeight + 10 >= _scrollViewer.ExtentHeight) {
                if (ViewModelPickUp.IsAllProduct) {
                    ViewModelPickUp.NextPageCmd.Execute(null);
                } else {
                    ViewModelPickUp.SearchNextPageCmd.Execute(null);
                }
            }
        }
        //提交
        private void OnSubmitClick(object sender, RoutedEventArgs e) {
            // The checks run in this order, and the first failure shows its tip and stops; post
            // code, remark and amount are not checked here.
            if (string.IsNullOrEmpty(ViewModelPickUp.StockCode)) {
                FXMessageManager.Instance().Show(CoreResource.GetString(I18NKey.TXT_000355), CoreResource.GetString(I18NKey.MSG_Tips), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            if (string.IsNullOrEmpty(ViewModelPickUp.Address)) {
                FXMessageManager.Instance().Show(CoreResource.GetString(I18NKey.LBL_145511), CoreResource.GetString(I18NKey.MSG_Tips), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            if (!CommonUtil.HasChinese(ViewModelPickUp.Address)) {
                FXMessageManager.Instance().Show(CoreResource.GetString(I18NKey.LBL_145515), CoreResource.GetString(I18NKey.MSG_Tips), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            if (string.IsNullOrEmpty(ViewModelPickUp.Telephone)) {
                FXMessageManager.Instance().Show(CoreResource.GetString(I18NKey.LBL_210032), CoreResource.GetString(I18NKey.MSG_Tips), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            // A number passes if it matches either the telephone form or the mobile form.
            if (!CommonUtil.IsTelephone(ViewModelPickUp.Telephone) && !CommonUtil.IsMobile(ViewModelPickUp.Telephone)) {
                FXMessageManager.Instance().Show(CoreResource.GetString(I18NKey.LBL_145581), CoreResource.GetString(I18NKey.MSG_Tips), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }
            if (string.IsNullOrEmpty(ViewModelPickUp.Contact)) {
                FXMessageManager.Instance().Show(CoreResource.GetString(I18NKey.LBL_145594), CoreResource.GetString(I18NKey.MSG_Tips), MessageBoxButton.OK, MessageBoxImage.Hand, MsgDirection.None);
                return;
            }

            ViewModelPickUp.RequestPickUpApply();
        }

        private void OnButtonOpenPanelClick(object sender, RoutedEventArgs e) {
            (FindResource("OpenStoryboard") as Storyboard)?.Begin();
        }

        private void OnButtonClosePanelClick(object sender, RoutedEventArgs e) {
            (FindResource("CloseStoryboard") as Storyboard)?.Begin();
        }

        /// <summary>
        /// Button visibility is swapped only in the storyboard Completed handlers, so both buttons
        /// keep their old state while an animation runs.
        /// </summary>
        private void OnStoryboardCloseCompleted(object sender, EventArgs e) {
            ButtonOpenPanel.Visibility = Visibility.Visible;
            ButtonClosePanel.Visibility = Visibility.Collapsed;
        }

        private void OnStoryboardOpenCompleted(object sender, EventArgs e) {
            ButtonOpenPanel.Visibility = Visibility.Collapsed;
            ButtonClosePanel.Visibility = Visibility.Visible;
        }

        #region 焦点转换
        /// <summary>
        /// Enter moves focus through the form in a fixed order, and on the last box it submits.
        /// Marking Enter handled stops it from routing any further.
        /// </summary>
        private void OnTextBoxKeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                if (sender == StockCodeTextBox) {
                    PositionIdTextBox.Focus();
                } else if (sender == PositionIdTextBox) {
                    TakeAmountTextBox.Focus();
                } else if (sender == TakeAmountTextBox) {
                    AddressTextBox.Focus();
                } else if (sender == AddressTextBox) {
                    TelephoneTextBox.Focus();
                } else if (sender == TelephoneTextBox) {
                    PostCodeTextBox.Focus();
                } else if (sender == PostCodeTextBox) {
                    ContactTextBox.Focus();
                } else if (sender == ContactTextBox) {
                    RemarkTextBox.Focus();
                } else if (sender == RemarkTextBox) {
                    // Submit ignores its arguments, so nulls are passed; focus returns to the
                    // stock code box whether or not validation passed.
                    OnSubmitClick(null, null);
                    StockCodeTextBox.Focus();
                }
                e.Handled = true;
            }
        }

        #endregion

        //刷新
        private void OnRefreshClick(object sender, RoutedEventArgs e) {
            // Re-requests whichever tab is marked, checked in this order; QueryClick marks one
            // button and clears the other two, and if none is marked nothing happens.
            if (ButtonPosition.Marked) {
                ViewModelPickUp.RequestPosition();
                return;
            }
            if (ButtonPositionDetail.Marked) {
                ViewModelPickUp.RequestPositionDetail();
                return;
            }
            if (ButtonPickUpQuery.Marked) {
                ViewModelPickUp.RequestPickUpApplyQuery();
                return;
            }
        }

        /// <summary>
        /// Switches tabs: marks the clicked button, shows its matching border, hides the other two
        /// and sends that tab's request. A sender that is not one of the three buttons changes
        /// nothing.
        /// </summary>
        private void QueryClick(object sender, RoutedEventArgs e) {
            var button = sender as UserButton;
            if (button != null) {
                if (button == ButtonPosition) {
                    ButtonPosition.Marked = true;
                    ButtonPositionDetail.Marked = false;
                    ButtonPickUpQuery.Marked = false;
                    //更改界面
                    BorderPosition.Visibility = Visibility.Visible;
                    BorderPositionDetail.Visibility = Visibility.Collapsed;
                    BorderPickUpApplyQuery.Visibility = Visibility.Collapsed;
                    //请求
                    ViewModelPickUp.RequestPosition();

                    return;
                }
                if (button == ButtonPositionDetail) {
                    ButtonPosition.Marked = false;
                    ButtonPositionDetail.Marked = true;
                    ButtonPickUpQuery.Marked = false;
                    //更改界面
                    BorderPosition.Visibility = Visibility.Collapsed;
                    BorderPositionDetail.Visibility = Visibility.Visible;
                    BorderPickUpApplyQuery.Visibility = Visibility.Collapsed;
                    //请求
                    ViewModelPickUp.RequestPositionDetail();
                    return;
                }
                if (button == ButtonPickUpQuery) {
                    ButtonPosition.Marked = false;
                    ButtonPositionDetail.Marked = false;
                    ButtonPickUpQuery.Marked = true;
                    //更改界面
                    BorderPosition.Visibility = Visibility.Collapsed;
                    BorderPositionDetail.Visibility = Visibility.Collapsed;
                    BorderPickUpApplyQuery.Visibility = Visibility.Visible;
                    //请求
                    ViewModelPickUp.RequestPickUpApplyQuery();
                    return;
                }
            }
        }

        //操作点击
        private void OnButtonOperationClick(object sender, RoutedEventArgs e) {
            var btn = sender as Button;
            // Fills the form from a position-detail row, using its CsDtlId and proposing its
            // FetchAmount as the amount.
            var model = btn?.CommandParameter as PositionDetailModel;
            if (model != null) {
                ViewModelPickUp.StockCode = model.StockCode;
                ViewModelPickUp.CsDtlId = model.CsDtlId;
                ViewModelPickUp.PickUpAmount = model.FetchAmount;
                // The amount text is selected before focusing so that typing replaces it; the
                // panel is opened only if the close button is hidden, which is the panel's closed
                // state.
                TakeAmountTextBox.SelectAll();
                if (ButtonClosePanel.Visibility == Visibility.Collapsed) {
                    OnButtonOpenPanelClick(null, null);
                }
                TakeAmountTextBox.Focus();
            }
        }
        //操作点击
        private void OnButtonOperationBatchClick(object sender, RoutedEventArgs e) {
            var btn = sender as Button;
            var model = btn?.CommandParameter as PositionSpModel;
            if (model != null) {
                ViewModelPickUp.StockCode = model.Symbol;
                // A position row carries no detail id, so CsDtlId is cleared and the whole
                // EnableAmount is proposed.
                ViewModelPickUp.CsDtlId = null;
                ViewModelPickUp.PickUpAmount = model.EnableAmount;
                TakeAmountTextBox.SelectAll();
                if (ButtonClosePanel.Visibility == Visibility.Collapsed) {
                    OnButtonOpenPanelClick(null, null);
                }
                TakeAmountTextBox.Focus();
            }
        }

        //进度查询操作点击
        private void OnButtonCancelClick(object sender, RoutedEventArgs e) {
            var btn = sender as Button;
            if (btn != null) {
                // CommandParameter holds the pick-up number; the direct cast requires it to be a
                // string or null.
                var pickUpNo = (string)btn.CommandParameter;
                ViewModelPickUp.RequestPickUpApplyCancel(pickUpNo);
            }

        }
        
        /// <summary>
        /// 响应刷新股票名称
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e) {
            // Only text of exactly six characters is looked up: a cached code sets StockName, an
            // uncached code leaves the previous name, and any other length clears it, so typing a
            // fifth or seventh character blanks the name.
            var product = StockCodeTextBox.Text;
            if (product.Length == 6) {
                if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(product)) {
                    var item = QuoteCacheInstance.Instance().AllSecurities[product];
                    ViewModelPickUp.StockName = item.StockName;
                }
            } else {
                ViewModelPickUp.StockName = "";
            }
        }

        /// <summary>
        /// Depth-first search that returns the first ScrollViewer whose Name equals name, checking
        /// each child before descending into it, or null if none is found; with an empty name it
        /// matches the first unnamed viewer.
        /// </summary>
        private ScrollViewer GetScrollViewer(DependencyObject dpObj, string name) {
            var count = VisualTreeHelper.GetChildrenCount(dpObj);
            for (var i = 0; i < count; i++) {
                var child = VisualTreeHelper.GetChild(dpObj, i);
                var viewer = child as ScrollViewer;
                if (viewer != null && viewer.Name == name) {
                    return viewer;
                }
                viewer = GetScrollViewer(child, name);
                if (viewer != null) {
                    return viewer;
                }
            }

            return null;
        }

        /// <summary>
        /// Collects the elements of type T in depth-first order; the children of a matching element
        /// are not searched.
        /// </summary>
        private static List<T> GetVisualChildCollection<T>(object parent) where T : UIElement {
            var visualCollection = new List<T>();
            GetVisualChildCollection(parent as DependencyObject, visualCollection);
            return visualCollection;
        }

        private static void GetVisualChildCollection<T>(DependencyObject parent, List<T> visualCollection) where T : UIElement {
            var count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++) {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T) {
                    visualCollection.Add(child as T);
                } else {
                    GetVisualChildCollection(child, visualCollection);
                }
            }
        }
    }
}
