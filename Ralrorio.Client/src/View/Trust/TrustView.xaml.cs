/*
 * Code-behind for a trusteeship page with two query tabs, a plan query and an application query,
 * plus an entry form. A TrusteeshipViewModel is the DataContext and sends every request; the
 * Marked flags of the two buttons record which tab is showing and decide what a refresh requeries.
 * Typing a six-character code looks up its plan, which OnSubmit needs before sending the amount;
 * double-clicking a plan row fills the code, and an application row's button or double-click asks
 * to cancel it. Messenger handlers show dialog messages addressed to this view and refresh on plan
 * changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Control;
using Ralrorio.Expression;
using MessageBox = Ralrorio.Expression.Controls.FXMessageManager;

namespace Ralrorio.Client.View.Trust
{
    /// <summary>
    /// TrustView.xaml 的交互逻辑
    /// </summary>
    public partial class TrustView
    {
        // 当前交易计划
        TrusteeshipPlanModel _curPlanModel;

        /// <summary>
        /// Created once in the constructor; every query, submit and cancel goes through it.
        /// </summary>
        private readonly TrusteeshipViewModel m_viewModel;
        private TrusteeshipViewModel ViewModel
        {
            get
            {
                return m_viewModel;
            }
        }

        public TrustView()
        {
            InitializeComponent();

            m_viewModel = new TrusteeshipViewModel();

            this.DataContext = ViewModel;

            // 代码窗口的消息过滤号
            this.ViewModel.UniqueId = this.UniqueId;
            // The token UniqueId, also given to ViewModel just above, limits this handler to
            // DialogMessages sent with this view's id. The box is shown through SynContext.Post,
            // and the button the user picks goes back to the sender via ProcessCallback.
            Messenger.Default.Register<DialogMessage>(this, UniqueId, dlgmsg =>
                                                                        {
                                                                            SynContext.Post(f =>
                                                                            {
                                                                                var mesRes =
                                                                                    MessageBox.Instance()
                                                                                        .Show(dlgmsg.Content,
                                                                                              dlgmsg.Caption,
                                                                                              dlgmsg.Button,
                                                                                              dlgmsg.Icon,
                                                                                              MsgDirection.None,null);
                                                                                dlgmsg.ProcessCallback(mesRes);
                                                                            }, null);
                                                                        });
            // Remembered at construction so the refresh handler can skip requeries once the
            // current user's account differs. For example, a view created under account A ignores
            // RefreshCurTrusteeshipQuery after the cache holds account B.
            this.FundAccount = CoreCache.Instance().CurrentUserInfo["FundAccount"];

            // 如果交易计划有修改则刷新“交易计划查询”
            Messenger.Default.Register<CtrlMessage>(this, message =>
                                                        {
                                                            if (message.Type == MessageType.RefreshCurTrusteeshipQuery)
                                                            {
                                                                // The handler may run off the UI thread;
                                                                // CheckBeginInvokeOnUI runs OnRefresh, which reads
                                                                // the buttons, on it.
                                                                DispatcherHelper.CheckBeginInvokeOnUI(
                                                                    () =>
                                                                        {
                                                                            //  如果是当前账号才进行查询
                                                                            if (FundAccount ==
                                                                                CoreCache.Instance().CurrentUserInfo["FundAccount"])
                                                                            {
                                                                                OnRefresh(null, null);
                                                                            }
                                                                        });
                                                            }
                                                        });
            IsVisibleChanged += LogEvery_IsVisibleChanged;
        }

        private void LogEvery_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // With neither button marked, as before any tab has been picked, showing the view
            // opens the plan query; once one is marked, showing it again keeps that tab and sends
            // no query.
            if ((bool)e.NewValue && !ButtonPlanQuery.Marked && !ButtonApplyQuery.Marked)
            {
                Click(ButtonPlanQuery, null);
            }
        }

        private void Click(object sender, RoutedEventArgs e)
        {
            // Shared by both query buttons: the one clicked becomes marked and shows its border,
            // the other is unmarked and hidden, and the clicked one's query is sent. Any other
            // sender does nothing.
            var btn = sender as UserButton;
            if (btn != null)
            {
                if (object.Equals(btn, ButtonPlanQuery))
                {
                    ButtonPlanQuery.Marked = true;
                    ButtonApplyQuery.Marked = false;

                    BorderPlanQuery.Visibility = Visibility.Visible;
                    BorderApplyQuery.Visibility = Visibility.Collapsed;

                    ViewModel.SendRequestTrusteeshipPlanQuery();
                }
                else if (object.Equals(btn, ButtonApplyQuery))
                {
                    ButtonPlanQuery.Marked = false;
                    ButtonApplyQuery.Marked = true;

                    BorderPlanQuery.Visibility = Visibility.Collapsed;
                    BorderApplyQuery.Visibility = Visibility.Visible;

                    ViewModel.SendRequestTrusteeshipApplicationQuery();
                }
            }
        }
        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            // 刷新当条件的查询
            if (ButtonPlanQuery.Marked)
            {
                ViewModel.SendRequestTrusteeshipPlanQuery();
            }
            if (ButtonApplyQuery.Marked)
            {
                ViewModel.SendRequestTrusteeshipApplicationQuery();
            }
        }


        private void TextSymbol_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // 焦点转到委托数量
                TextNum.Focus();
                // Handled keeps the Return key from going on to other handlers once focus has
                // moved.
                e.Handled = true;
            }
        }
        private void TextNum_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                OnSubmit(null, null); e.Handled = true;
            }
        }

        /// <summary>
        /// 委托提交按钮
        /// </summary>
        private void OnSubmit(object sender, RoutedEventArgs e)
        {
            // _curPlanModel is set only by a successful six-character lookup in
            // textSymbol_TextChanged, and Clear resets it.
            if (_curPlanModel == null)
            {
                MessageBox.Instance().Show("没有对应的交易计划", CoreResource.GetString("T_Warnning"), MessageBoxButton.OK,
                    MessageBoxImage.Hand,MsgDirection.None);
                return;
            }

            int ordercount;
            // For example, "12.5" or "abc" fails parsing here and "0" or "-3" fails the next
            // check; both show the same warning, and a valid amount is sent as the original text.
            if (!int.TryParse(TextNum.Text, out ordercount))
            {
                MessageBox.Instance().Show("信托计划金额必须为整数", CoreResource.GetString("T_Warnning"), MessageBoxButton.OK,
                                         MessageBoxImage.Hand,MsgDirection.None);
                return;
            }

            if (ordercount <= 0)
            {
                MessageBox.Instance().Show("信托计划金额必须为整数", CoreResource.GetString("T_Warnning"), MessageBoxButton.OK,
                                         MessageBoxImage.Hand,MsgDirection.None);
                return;
            }
            ViewModel.SendRequestTrusteeshipSubmit(TextSymbol.Text, TextName.Text, TextNum.Text);
        }

        // 根据证券代码获取名称及对应的交易计划
        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an exact six-character code is looked up: "60000" clears the form, while
            // "600000" fills name and plan when the view model knows it and moves focus to the
            // amount. Clear leaves TextSymbol alone, so the user can keep typing.
            if (TextSymbol.Text.Length == 6)
            {
                _curPlanModel = ViewModel.GetPlanModelByCode(TextSymbol.Text);
                if (_curPlanModel != null)
                {
                    TextName.Text = _curPlanModel.StockName;
                    PlanName.Text = _curPlanModel.PlanName;
                    TextNum.Focus();
                }
                else
                {
                    // 名称不正确
                    Clear();
                }
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// Leaving _curPlanModel null makes OnSubmit refuse until a valid code is entered again.
        /// </summary>
        private void Clear()
        {
            TextNum.Text = "";
            TextName.Text = "";
            PlanName.Text = "";
            _curPlanModel = null;
        }

        // 申请请求与操作按钮是否可以
        private void OnOperationClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if(btn!=null)
            {
                // The parameter is the row's Index, its load position counted from 1. For example,
                // a button on the row loaded third acts on ApplyItemCollection[2]; a header sort
                // only sorts the view, so the collection stays in load order.
                var listIndex = Convert.ToInt32(btn.CommandParameter);
                // listIndex从1开始
                DoApplyQueryOperation(listIndex-1);
            }
        }

        // 申请请求
        private void ListViewApplyQuery_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The picked row (SelectedItem) is passed as its position in ApplyItemCollection, not
            // as SelectedIndex, which counts in the sorted view.
            DoApplyQueryOperation(ViewModel.ApplyItemCollection.IndexOf(ListViewApplyQuery.SelectedItem as TrusteeshipApplyModel));
        }

        private void DoApplyQueryOperation(int index)
        {
            // IndexOf gives -1 when no row is selected, and a CommandParameter of 0 also lands
            // here as -1; both are ignored.
            if (index < 0) return;

            TrusteeshipApplyModel applyModel = ViewModel.GetApplyModelByIndex(index);
            // A null row is skipped, and only rows whose OperationVisible is set send a cancel
            // request with their Id.
            if (applyModel != null && applyModel.OperationVisible)
            {
                ViewModel.SendRequestTrusteeshipCancel(applyModel.Id); 
            }
        }

        // 计划查询
        private void ListViewPlanQuery_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // As above: the picked row's position in PlanItemCollection, -1 with nothing selected.
            DoPlanQueryOperation(ViewModel.PlanItemCollection.IndexOf(ListViewPlanQuery.SelectedItem as TrusteeshipPlanModel));
        }
        private void DoPlanQueryOperation(int index)
        {
            // -1 from IndexOf means nothing was selected.
            if (index < 0) return;

            TrusteeshipPlanModel planModel = ViewModel.GetPlanModelByIndex(index);

            // Writing the plan's code into TextSymbol hands it to textSymbol_TextChanged's lookup,
            // which fills the name and plan for a six-character code.
            TextSymbol.Text = planModel.StockCode;            
        }
    }
}
