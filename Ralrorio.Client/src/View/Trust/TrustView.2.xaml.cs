/*
 * Trusteeship screen with two lists, plans and applications, plus a form that submits an
 * application by stock code and quantity and cancels applications. Click switches between the
 * lists through the buttons' Marked flags and border visibility and sends the matching query.
 * OnRefresh, the CtrlMessage handler and the visibility handler all use those flags to choose what
 * to re-query. Typing a six-character code looks up a plan into _curPlanModel, which OnSubmit
 * requires before sending a submit request. Cancels come from a row button or a double-click and
 * go through DoApplyQueryOperation. Dialog requests arrive as DialogMessage under this view's
 * UniqueId and are shown on SynContext.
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
using Ralrorio.Expression.Controls;

namespace Ralrorio.Client.View.Trust
{
    /// <summary>
    ///     托管计划与申请界面
    /// </summary>
    public partial class TrustView
    {
        /// <summary>
        /// The plan matched by the current six-character code in TextSymbol, or null when there is
        /// no match; OnSubmit refuses to send without it.
        /// </summary>
        private TrusteeshipPlanModel _curPlanModel;
        public TrustView()
        {
            InitializeComponent();

            // The view model gets the same UniqueId that is used below as the DialogMessage
            // registration token.
            ViewModel = new TrusteeshipViewModel();
            DataContext = ViewModel;
            ViewModel.UniqueId = UniqueId;
            // Only DialogMessages sent with this view's UniqueId token are handled. Each is shown
            // through FXMessageManager on SynContext, and the user's answer is passed back through
            // ProcessCallback.
            Messenger.Default.Register<DialogMessage>(this, UniqueId, dlgmsg => SynContext.Post(obj =>
                                                                                                         {
                                                                                                             var ret =
                                                                                                                 FXMessageManager
                                                                                                                     .
                                                                                                                     Instance
                                                                                                                     ()
                                                                                                                     .Show
                                                                                                                     (dlgmsg
                                                                                                                          .
                                                                                                                          Content,
                                                                                                                      dlgmsg
                                                                                                                          .
                                                                                                                          Caption
                                                                                                                      ,
                                                                                                                      dlgmsg
                                                                                                                          .
                                                                                                                          Button
                                                                                                                      ,
                                                                                                                      dlgmsg
                                                                                                                          .
                                                                                                                          Icon
                                                                                                                      ,
                                                                                                                      MsgDirection
                                                                                                                          .
                                                                                                                          None);
                                                                                                             dlgmsg
                                                                                                                 .
                                                                                                                 ProcessCallback
                                                                                                                 (
                                                                                                                 ret);
                                                                                                         }, null));
            // The fund account is captured once at construction, and the refresh handler below
            // compares it with the current user's account.
            FundAccount = CoreCache.Instance().CurrentUserInfo[CommonResource.FUND_ACCOUNT];

            // 监听刷新当前托管查询的消息
            Messenger.Default.Register<CtrlMessage>(this, message => {
                if (message.Type == MessageType.RefreshCurTrusteeshipQuery)
                {
                    // On the UI thread the refresh runs only if the current user's fund account
                    // still equals the one captured at construction; after an account switch this
                    // view ignores the message.
                    DispatcherHelper.CheckBeginInvokeOnUI(() => {
                        if (FundAccount == CoreCache.Instance().CurrentUserInfo[CommonResource.FUND_ACCOUNT])
                        {
                            OnRefresh(null, null);
                        }
                    });
                }
            });

            // The first time the view becomes visible with neither list chosen, it opens the plan
            // list and queries it. Later showings keep the chosen list and send no query.
            IsVisibleChanged +=
                (sender, e) =>
                {
                    if ((bool)e.NewValue && !ButtonPlanQuery.Marked && !ButtonApplyQuery.Marked)
                    {
                        Click(ButtonPlanQuery, null);
                    }
                };

        }

        private TrusteeshipViewModel ViewModel { get; set; }

        /// <summary>
        /// After a click exactly one of the two Marked flags is set. OnRefresh and the visibility
        /// handler rely on these flags to know which list is active.
        /// </summary>
        private void Click(object sender, RoutedEventArgs e)
        {
            UserButton btn = sender as UserButton;
            if (btn != null)
            {
                if (Equals(btn, ButtonPlanQuery))
                {
                    ButtonPlanQuery.Marked = true;
                    ButtonApplyQuery.Marked = false;

                    BorderPlanQuery.Visibility = Visibility.Visible;
                    BorderApplyQuery.Visibility = Visibility.Hidden;

                    ViewModel.SendRequestTrusteeshipPlanQuery(null, null, null);
                }
                else if (Equals(btn, ButtonApplyQuery))
                {
                    ButtonPlanQuery.Marked = false;
                    ButtonApplyQuery.Marked = true;

                    BorderPlanQuery.Visibility = Visibility.Hidden;
                    BorderApplyQuery.Visibility = Visibility.Visible;

                    ViewModel.SendRequestTrusteeshipApplicationQuery(null, "");
                }
            }
        }

        /// <summary>
        /// Before the first click neither flag is set, so nothing is sent.
        /// </summary>
        private void OnRefresh(object sender, RoutedEventArgs e)
        {
            if (ButtonPlanQuery.Marked)
            {
                ViewModel.SendRequestTrusteeshipPlanQuery(null, null, null);
            }
            if (ButtonApplyQuery.Marked)
            {
                ViewModel.SendRequestTrusteeshipApplicationQuery(null, "");
            }
        }

        /// <summary>
        /// Return moves focus from the code box to the quantity box, and Handled stops further
        /// processing of the key.
        /// </summary>
        private void TextSymbol_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextNum.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Return in the quantity box submits the form the same way the submit button does.
        /// </summary>
        private void TextNum_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                OnSubmit(null, null);
                e.Handled = true;
            }
        }

        /// <summary>
        /// The checks run in order: a matched plan, a parseable quantity, then a positive quantity.
        /// For example, "abc" fails the parse, while "0" and "-5" fail the last check with the same
        /// message. The raw TextNum text is sent, not modelNum.
        /// </summary>
        private void OnSubmit(object sender, RoutedEventArgs e)
        {
            if (_curPlanModel == null)
            {
                FXMessageManager.Instance().Show("计划不存在，请重新输入股票代码", CoreResource.GetString("MsgBoxQuoteTitle"),
                                                 MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                return;
            }

            int modelNum;
            if (!int.TryParse(TextNum.Text, out modelNum))
            {
                FXMessageManager.Instance().Show("委托数量必须是一个数字", CoreResource.GetString("MsgBoxQuoteTitle"),
                                                 MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                return;
            }
            if (modelNum <= 0)
            {
                FXMessageManager.Instance().Show("委托数量必须是一个数字", CoreResource.GetString("MsgBoxQuoteTitle"),
                                                 MessageBoxButton.OK, MessageBoxImage.Error, MsgDirection.None);
                return;
            }

            ViewModel.SendRequestTrusteeshipSubmit(TextSymbol.Text, TextName.Text, TextNum.Text, "");
        }

        /// <summary>
        /// Only an exact length of 6 triggers the lookup. With "60000" the fields are cleared, and
        /// with "600000" matching a plan the name fields are filled and focus moves to the quantity
        /// box. Any edit that does not end in a match also empties the quantity.
        /// </summary>
        private void textSymbol_TextChanged(object sender, TextChangedEventArgs e)
        {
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
                    Clear();
                }
            }
            else
            {
                Clear();
            }
        }

        /// <summary>
        /// TextSymbol is left untouched, so clearing does not raise textSymbol_TextChanged again.
        /// </summary>
        private void Clear()
        {
            TextNum.Text = "";

            TextName.Text = "";
            PlanName.Text = "";

            _curPlanModel = null;
        }

        /// <summary>
        /// CommandParameter is read as a one-based row number, so 3 selects index 2. A null
        /// parameter converts to 0, which gives -1 and is ignored, while non-numeric text makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private void OnOperationClick(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                int price = Convert.ToInt32(button.CommandParameter);

                DoApplyQueryOperation(price - 1);
            }
        }

        /// <summary>
        /// SelectedIndex is -1 when no row is selected, and DoApplyQueryOperation ignores that
        /// value.
        /// </summary>
        private void ListViewApplyQuery_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DoApplyQueryOperation(ListViewApplyQuery.SelectedIndex);
        }

        /// <summary>
        /// A cancel request is sent only for an existing application whose OperationVisible is
        /// true; negative indexes and null models do nothing.
        /// </summary>
        private void DoApplyQueryOperation(int index)
        {
            if (index < 0)
            {
                return;
            }

            TrusteeshipApplyModel model = ViewModel.GetApplyModelByIndex(index);
            if (model != null)
            {
                if (model.OperationVisible)
                {
                    ViewModel.SendRequestTrusteeshipCancel(model.Id, "");
                }
            }
        }

        private void ListViewPlanQuery_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DoPlanQueryOperation(ListViewPlanQuery.SelectedIndex);
        }

        /// <summary>
        /// Setting TextSymbol.Text raises textSymbol_TextChanged, which looks up the plan and fills
        /// the name fields and _curPlanModel.
        /// </summary>
        private void DoPlanQueryOperation(int index)
        {
            if (index < 0)
            {
                return;
            }

            TrusteeshipPlanModel model = ViewModel.GetPlanModelByIndex(index);
            TextSymbol.Text = model.StockCode;
        }
    }
}
