/*
 * Shows one of four crowd-funding lists at a time, each filled by its own view-model request, and
 * lets the user cancel selected orders or open a rights-way dialog for a position row. The tab
 * buttons set which list is visible, and that visibility is the only record of the current tab:
 * refresh and cancel both read it back to decide what to do. A messenger message triggers a
 * refresh on the UI thread, but only while the logged-in fund account still matches the one
 * captured at construction.
 */
using Ralrorio.Base.Common;
using Ralrorio.Base.Core;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Expression;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ralrorio.Control;
using Ralrorio.Client.Common;
using Ralrorio.Client.ViewModel;
using Ralrorio.Expression.Controls;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

namespace Ralrorio.Client.View.CrowdFunding
{
    /// <summary>
    /// CfQueryView.xaml 的交互逻辑
    /// </summary>
    public partial class CfQueryView : CommonQuoteView
    {
        CfQueryViewModel viewModel;

        public CfQueryView()
        {
            // The DataContext is assigned before InitializeComponent, so XAML bindings resolve
            // against this view model from the start.
            viewModel = new CfQueryViewModel();
            this.DataContext = viewModel;
            InitializeComponent();

            // Opening on the position tab by simulating a click both marks the button and sends
            // the first request; this must follow InitializeComponent, which creates the buttons
            // and lists.
            Button_OnClick(buttonPosition, null);
            // The account captured here lets RefreshCurQueryCf ignore refresh messages that arrive
            // after the user switches accounts.
            this.FundAccount = CoreCache.Instance().CurrentUserInfo[CommonHelper.FundAccount];
            Messenger.Default.Register<CtrlMessage>(this, CtrlMessageMethod);
        }

        private void Button_OnClick(object sender, RoutedEventArgs e)
        {
            // A sender that is not a UserButton becomes null, and SetBtnMarked then throws after
            // clearing all the marks, so only the four tab buttons should be wired here.
            UserButton btn = sender as UserButton;
            SetBtnMarked(btn);
            // Each branch sends its request, then shows exactly one list; the action button
            // appears only on the cancel-order tab, which matches the check in action_Click.
            if (btn == this.buttonSubscribe)
            {
                viewModel.SendRequestSubscribeQuery();
                listViewCfSubscribe.Visibility = Visibility.Visible;
                listViewCfCancelOrder.Visibility = Visibility.Collapsed;
                listViewCfOrder.Visibility = Visibility.Collapsed;
                listViewCfPosition.Visibility = Visibility.Collapsed;
                action.Visibility = Visibility.Collapsed;
            }
            else if (btn == buttonCancelOrder)
            {
                viewModel.SendRequestCancelOrder();
                listViewCfSubscribe.Visibility = Visibility.Collapsed;
                listViewCfCancelOrder.Visibility = Visibility.Visible;
                listViewCfOrder.Visibility = Visibility.Collapsed;
                listViewCfPosition.Visibility = Visibility.Collapsed;
                action.Visibility = Visibility.Visible;
            }
            else if (btn == buttonOrder)
            {
                viewModel.SendRequestOrder();
                listViewCfSubscribe.Visibility = Visibility.Collapsed;
                listViewCfCancelOrder.Visibility = Visibility.Collapsed;
                listViewCfOrder.Visibility = Visibility.Visible;
                listViewCfPosition.Visibility = Visibility.Collapsed;
                action.Visibility = Visibility.Collapsed;
            }
            else if (btn == this.buttonPosition)
            {
                viewModel.SendRequestPosition();
                listViewCfSubscribe.Visibility = Visibility.Collapsed;
                listViewCfCancelOrder.Visibility = Visibility.Collapsed;
                listViewCfOrder.Visibility = Visibility.Collapsed;
                listViewCfPosition.Visibility = Visibility.Visible;
                action.Visibility = Visibility.Collapsed;
            }
        }

        private void SetBtnMarked(UserButton btn)
        {
            // All four marks are cleared before one is set, so exactly one tab stays marked.
            buttonSubscribe.Marked = false;
            buttonCancelOrder.Marked = false;
            buttonOrder.Marked = false;
            buttonPosition.Marked = false;
            btn.Marked = true;
        }

        private void action_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling is allowed only while the cancel-order list is showing; the double-click
            // handler calls this method too.
            if (listViewCfCancelOrder.Visibility == Visibility.Visible)
            {
                // The selected entrust numbers are joined for the prompt, with a comma only before
                // later entries: selecting 101 and 102 gives "101,102".
                string code = string.Empty;
                foreach (var item in listViewCfCancelOrder.SelectedItems)
                {
                    CrowdFundingQuoteModel model = item as CrowdFundingQuoteModel;
                    if (!string.IsNullOrEmpty(code))
                    {
                        code += ",";
                    }
                    code += model.CfEntrustNum;
                }

                // With nothing selected, no prompt is shown and no request is sent.
                if (!string.IsNullOrEmpty(code))
                {//如果有撤单
                    MessageBoxResult result = FXMessageManager.Instance().Show(CoreResource.GetString("CancelOrderMsg") + code, CoreResource.GetString("CancelOrder"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
                    if (result == MessageBoxResult.Yes || result == MessageBoxResult.OK)
                    {
                        // The selection is walked again, sending one cancel request per selected
                        // order rather than one combined request.
                        foreach (var item in listViewCfCancelOrder.SelectedItems)
                        {
                            CrowdFundingQuoteModel model = item as CrowdFundingQuoteModel;
                            viewModel.SendRequestCancelOrderAction(model.CfEntrustNum);
                        }
                    }
                }
            }
        }

        private void refresh_Click(object sender, RoutedEventArgs e)
        {
            //数据刷新
            if (listViewCfSubscribe.Visibility == Visibility.Visible)
            {//可申购
                viewModel.SendRequestSubscribeQuery();
            }
            else if (listViewCfCancelOrder.Visibility == Visibility.Visible)
            {//可撤单
                viewModel.SendRequestCancelOrder();
            }
            else if (listViewCfOrder.Visibility == Visibility.Visible)
            {//当日委托
                viewModel.SendRequestOrder();
            }
            else if (listViewCfPosition.Visibility == Visibility.Visible)
            {//我持有的
                viewModel.SendRequestPosition();
            }
        }

        private void ListViewCfCancelOrder_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Reuses the confirmation flow; action_Click ignores both of its arguments.
            this.action_Click(null, null);
        }

        private void RightWaySet_OnClick(object sender, RoutedEventArgs e)
        {
            // The clicked button sits in a list row, so its DataContext is that row's model; rows
            // of any other type are ignored.
            CfQueryPositionModel cfQueryModel = (sender as Button).DataContext as CfQueryPositionModel;
            if (cfQueryModel != null)
            {
                CfSetView cfSetView = new CfSetView()
                {
                    Owner = Application.Current.MainWindow
                };
                // The view model's RequestId becomes the identifier that CfSetView sends with its
                // rights-way request.
                cfSetView.Init(viewModel.RequestId,cfQueryModel.CfCode, cfQueryModel.CfName, cfQueryModel.CfRightsWayValue);
                // ShowDialog blocks until the modal dialog closes.
                cfSetView.ShowDialog();
            }
        }

        private void CtrlMessageMethod(CtrlMessage message)
        {
            if (message.Type == MessageType.RefreshCurQueryCf)
            {
                // CheckBeginInvokeOnUI runs the refresh at once when already on the UI thread and
                // otherwise queues it there, because the message can be sent from another thread.
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(RefreshCurQueryCf));
            }
        }

        private void RefreshCurQueryCf()
        {
            // If the current account differs from the captured one, the refresh is skipped.
            if (this.FundAccount == CoreCache.Instance().CurrentUserInfo[CommonHelper.FundAccount])
            {
                refresh_Click(null, null);
            }
        }
    }
}
