/*
 * Code-behind for a pick-up application screen. It shows either a position-detail list or a
 * pick-up application list, and a slide-in form for applying to take goods out of a position. Row
 * buttons fill the form from a PositionDetailModel, Enter steps through the form's text boxes, and
 * submission validates fields before calling the view model's RequestPickUpApply. Dialog requests
 * arrive through the MvvmLight messenger keyed by this view's UniqueId and are shown through
 * SynContext. Scrolling the position list close to its bottom asks the view model for the next
 * page.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Threading;
 
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Base.Packets;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Communication;
using Ralrorio.Ctrl;
using Ralrorio.Expression;
using Ralrorio.Expression.Controls;
using Ralrorio.Notify;
using Ralrorio.OrderCtrl;
using Ralrorio.Quote.Core;
using Ralrorio.ToolBox;
 
using Client.Common;
using Ralrorio.Base.BaseCtrl;
using Ralrorio.Client.Common;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.ViewModel.Msg;
using Ralrorio.Control;
using GalaSoft.MvvmLight.Messaging;
 

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// PickUpView.xaml 的交互逻辑
    /// </summary>
    public partial class PickUpView : CommonQuoteView
    {
        /// <summary>
        /// Cached on the position list's first Loaded; ScrollBar_ValueChanged reads its offsets to
        /// detect the bottom of the list.
        /// </summary>
        ScrollViewer _scrollViewer;
 
        //构造函数
        public PickUpView()
        {
            // Must run first, because every named element used below (ViewModelPickUp,
            // ListViewPositionDetail, the buttons) is created here.
            InitializeComponent();
            
            // Gives the view model the same id that the registration below uses as its messenger
            // token.
            ViewModelPickUp.UniqueId = this.UniqueId;

            // The UniqueId token means only DialogMessages sent with this view's id reach this
            // handler, so other views' dialogs are not shown here.
            Messenger.Default.Register<DialogMessage>(this, UniqueId, msgdlg =>
            {
                // The dialog is posted to SynContext rather than shown inline, so it opens in that
                // context whichever thread sent the message.
                SynContext.Post(a =>
                {
                    MessageBoxResult rslt = FXMessageManager.Instance().Show(msgdlg.Content, msgdlg.Caption,
                                                                                msgdlg.Button,
                                                                                msgdlg.Icon, MsgDirection.None);
                    // Hands the user's button choice back to whoever sent the message.
                    msgdlg.ProcessCallback(rslt);
                }, null);
            });


            this.IsVisibleChanged += (sender, e) =>
            {
                // Only the change to visible matters. Each time the view is shown it switches to
                // the position-detail tab (which also requests that list) and asks for user info
                // again.
                if ((bool)e.NewValue)
                {
                    QueryClick(ButtonPositionDetail, null);
                    CoreComm.Instance().ReqQueryUserInfo("");
                }
            };

            ListViewPositionDetail.Loaded += (sender, args) =>
            {
                // Loaded can fire more than once; the null check keeps the lookup and subscription
                // to the first time the template is found.
                if (_scrollViewer == null)
                {
                    _scrollViewer = GetScrollViewer(ListViewPositionDetail, "");
                    // Collects every ScrollBar under the list. Only vertical ones drive paging.
                    var vesBar = GetVisualChildCollection<ScrollBar>(ListViewPositionDetail);
                    foreach (var bar in vesBar)
                    {
                        if (bar != null && bar.Orientation == Orientation.Vertical)
                        {
                            // Removing before adding keeps exactly one subscription even if this
                            // code reaches the same bar twice.
                            bar.ValueChanged -= ScrollBar_ValueChanged;
                            bar.ValueChanged += ScrollBar_ValueChanged;
                        }
                    }
                }
            };
        }

        private void ScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
           
            // True when the viewport's bottom edge is within 10 units of the content's end.
            // Example: extent 500, viewport 200, offset 290 gives 290+200+10 = 500 >= 500, so the
            // next page is requested.
            if (_scrollViewer.VerticalOffset + _scrollViewer.ViewportHeight + 10
                    >= _scrollViewer.ExtentHeight)
            {
                               //首页行情
                if (ViewModelPickUp.IsAllProduct)
                {
                    // IsAllProduct picks which list is being paged: the full product list or the
                    // current search results.
                    ViewModelPickUp.NextPageCmd.Execute(null);
                }
                else //搜索行情
                {
                    ViewModelPickUp.SearchNextPageCmd.Execute(null);
                }
            }

        }

        /// <summary>
        /// Checks StockCode, Address, Telephone and Contact in that order. The first failure shows
        /// a message and returns without sending. Amount, position id, post code and remark are not
        /// checked here.
        /// </summary>
        private void OnSubmitClick(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(ViewModelPickUp.StockCode))
            {
                FXMessageManager.Instance().Show(Lang.C0000400, CoreResource.GetString(Lang.C0000402),
                                                        MessageBoxButton.OK, 
                                                        MessageBoxImage.Hand,
                                                        MsgDirection.None);
                return;
            }
            if (string.IsNullOrEmpty(ViewModelPickUp.Address))
            {
                FXMessageManager.Instance().Show(Lang.C0000401, CoreResource.GetString(Lang.C0000402),
                                                        MessageBoxButton.OK,
                                                        MessageBoxImage.Hand,
                                                        MsgDirection.None);
                return;
            }

            // The address must also pass CommonUtil.HasChinese, not merely be non-empty.
            if( !CommonUtil.HasChinese( ViewModelPickUp.Address ) )
            {
                FXMessageManager.Instance().Show(Lang.C0000405, CoreResource.GetString(Lang.C0000402),
                                                  MessageBoxButton.OK,
                                                  MessageBoxImage.Hand,
                                                  MsgDirection.None);
                return;
            }

            if (string.IsNullOrEmpty(ViewModelPickUp.Telephone))
            {
                FXMessageManager.Instance().Show(Lang.C0000402, CoreResource.GetString(Lang.C0000402),
                                                        MessageBoxButton.OK,
                                                        MessageBoxImage.Hand,
                                                        MsgDirection.None);
                return;
            }
            // Either format is enough. Rejected only when the value is neither a fixed-line number
            // nor a mobile number by CommonUtil's tests.
            if ( !CommonUtil.IsTelephone(ViewModelPickUp.Telephone) && !CommonUtil.IsMobile(ViewModelPickUp.Telephone) )
            {
                FXMessageManager.Instance().Show(Lang.C0000406, CoreResource.GetString(Lang.C0000402),
                                                        MessageBoxButton.OK,
                                                        MessageBoxImage.Hand,
                                                        MsgDirection.None);
                return;
            }
            
            if (string.IsNullOrEmpty(ViewModelPickUp.Contact))
            {
                FXMessageManager.Instance().Show(Lang.C0000404, CoreResource.GetString(Lang.C0000402),
                                                        MessageBoxButton.OK,
                                                        MessageBoxImage.Hand,
                                                        MsgDirection.None);
                return;
            }

            ViewModelPickUp.RequestPickUpApply();
        }

        //显示提货申请界面
        private void OnButtonOpenPanelClick(object sender, RoutedEventArgs e)
        {
            // The storyboard is looked up as a resource. When it is not found the click does
            // nothing. The button swap happens in OnStoryboardOpenCompleted, after the animation
            // ends.
            Storyboard storyboardOpen = this.FindResource("StoryboardOpen") as Storyboard;
            if (storyboardOpen != null)
            {
                storyboardOpen.Begin();
            }
        }

        //关闭提货申请界面
        private void OnButtonClosePanelClick(object sender, RoutedEventArgs e)
        {
            Storyboard storyboardClose = this.FindResource("StoryboardClose") as Storyboard;
            if (storyboardClose != null)
            {
                storyboardClose.Begin();
            }
        }
       
        //提货申请界面开关动画结束
        private void OnStoryboardCloseCompleted(object sender, EventArgs e)
        {
            // The two buttons' visibility is the only record of whether the panel is open.
            // OnButtonOperationClick reads ButtonClosePanel to decide whether to open it.
            ButtonOpenPanel.Visibility = Visibility.Visible;
            ButtonClosePanel.Visibility = Visibility.Collapsed;
        }
        //提货申请界面开关动画结束
        private void OnStoryboardOpenCompleted(object sender, EventArgs e)
        {
            ButtonOpenPanel.Visibility = Visibility.Collapsed;
            ButtonClosePanel.Visibility = Visibility.Visible;
        }


        //文本输入回车转Tab
        private void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus along the form's fixed field order. On the last field, Remark, it
            // submits and returns focus to the stock code box.
            if (e.Key == Key.Enter)
            {
                if (sender == StockCodeTextBox)
                {
                    PositionIdTextBox.Focus();
                }
                else if (sender == PositionIdTextBox)
                {
                    TakeAmountTextBox.Focus();
                }
                else if (sender == TakeAmountTextBox)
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
                    RemarkTextBox.Focus();
                }
                else if (sender == RemarkTextBox)
                {
                    // Null arguments are fine here because OnSubmitClick reads only the view
                    // model.
                    OnSubmitClick(null, null);
                    StockCodeTextBox.Focus();
                }
                // Set for every Enter, including from a text box not in the chain, so Enter never
                // reaches the control's default handling.
                e.Handled = true;
            }
        }


        //点击刷新按钮
        private void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            // Reloads whichever tab is marked. If neither button is marked, nothing is requested.
            if (ButtonPositionDetail.Marked)
            {
                ViewModelPickUp.RequestPositionDetail();
            }
            else if (ButtonPickUpQuery.Marked)
            {
                ViewModelPickUp.RequestPickUpApplyQuery();
            }
        }

        //点击查询类别 
        private void QueryClick(object sender, RoutedEventArgs e)
        {
            // Only a UserButton that is one of the two tab buttons has any effect. Each branch
            // marks its button, shows its border, hides the other, then requests that tab's data.
            var ub = sender as UserButton;
            if (ub != null)
            {
                if (ub == ButtonPositionDetail)
                {
                    ButtonPositionDetail.Marked = true;
                    ButtonPickUpQuery.Marked = false;

                    BorderPositionDetail.Visibility = Visibility.Visible;
                    BorderPickUpApplyQuery.Visibility = Visibility.Collapsed;
                    
                    ViewModelPickUp.RequestPositionDetail();
                }
                else if (ub == ButtonPickUpQuery)
                {
                    ButtonPositionDetail.Marked = false;
                    ButtonPickUpQuery.Marked = true;

                    BorderPositionDetail.Visibility = Visibility.Collapsed;
                    BorderPickUpApplyQuery.Visibility = Visibility.Visible;

                    ViewModelPickUp.RequestPickUpApplyQuery();
                }
            }
        }


        //持仓提货
        private void OnButtonOperationClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                // The row's PositionDetailModel comes through CommandParameter. Its code, detail
                // id and fetchable amount prefill the form.
                var model = btn.CommandParameter as PositionDetailModel;
                if (model != null)
                {
                    ViewModelPickUp.StockCode = model.StockCode;                    
                    ViewModelPickUp.CsDtlId = model.CsDtlId;
                    
                    ViewModelPickUp.PickUpAmount = model.FetchAmount;
                    // Selecting the amount before focusing lets the user type over the prefilled
                    // value at once.
                    TakeAmountTextBox.SelectAll();

                    //展开提货面板
                    if( ButtonClosePanel.Visibility == Visibility.Collapsed )
                    {
                        OnButtonOpenPanelClick(null, null);
                    }

                    TakeAmountTextBox.Focus();
                }
            }          
        }

        //申请取消
        private void OnButtonCancelClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                // CommandParameter carries the application id string that RequestPickUpApplyCancel
                // needs.
                var oid = (string)btn.CommandParameter;
                ViewModelPickUp.RequestPickUpApplyCancel(oid);
            }
        }
     
        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
        {
            string symbol = StockCodeTextBox.Text;
            // Only six-character codes are looked up. An unknown six-character code leaves
            // StockName as it was, and any other length clears it.
            if (symbol.Length == 6)
            {
                if (QuoteCacheInstance.Instance().AllSecurities.ContainsKey(symbol))
                {
                    var security = QuoteCacheInstance.Instance().AllSecurities[symbol];
                    ViewModelPickUp.StockName = security.StockName;
                }
            }
            else
            {
                ViewModelPickUp.StockName = "";
            }
        }

      
 
        //取得控件上的子控件
        private ScrollViewer GetScrollViewer(DependencyObject dpObj, string name)
        {
            // Depth-first search: each child is tested before its subtree, so the first matching
            // ScrollViewer in visual-tree order is returned, or null if none matches.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dpObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(dpObj, i);
                var ctrl = child as ScrollViewer;
                if (ctrl != null && ctrl.Name == name)
                {
                    return ctrl;
                }

                ctrl = GetScrollViewer(child, name);
                if (ctrl != null)
                {
                    return ctrl;
                }
            }
            return null;
        }

        /// <summary>
        /// 控件
        /// </summary>
        private static List<T> GetVisualChildCollection<T>(object parent) where T : UIElement
        {
            // Wraps the recursive overload with a new list. Search stops at each match, so
            // elements of type T nested inside another T are not collected.
            var visualCollection = new List<T>();
            GetVisualChildCollection(parent as DependencyObject, visualCollection);
            return visualCollection;
        }

        //取得控件上的子
        private static void GetVisualChildCollection<T>(DependencyObject parent, List<T> visualCollection) where T : UIElement
        {
            var count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A matching child is added and its subtree is skipped. Only non-matching children
                // are searched further.
                if (child is T)
                {
                    visualCollection.Add(child as T);
                }
                else
                {
                    GetVisualChildCollection(child, visualCollection);
                }
            }
        }
    }
}
