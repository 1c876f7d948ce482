/*
 * Code-behind for a rights-issue (配股) query screen. The constructor gives the view model this
 * view's UniqueId, subscribes to dialog and control messages, records the current fund account and
 * hooks visibility changes. A query-button click, a refresh, the view becoming visible again or a
 * matching refresh message all end in ViewModelRation.RequestRationQuery(""). A row's operation
 * button opens a modal RationBuyView, and its callback forwards four values to RequestRationBuy.
 * ButtonRationQuery.Marked is the shared flag that decides whether refreshes and re-shows query
 * again.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.BaseCtrl;
using Ralrorio.Base.Common;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Comm;
using Ralrorio.Control;
using Ralrorio.Expression.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Ralrorio.Client.View.FaShou
{
    /// <summary>
    /// 配股查询视图
    /// </summary>
    public partial class RationView : CommonQuoteView
    {
        public RationView()
        {

            InitializeComponent();
            // The view model gets the same UniqueId used as the token for the dialog registration
            // below, so both sides share one token; that registration receives only messages sent
            // with this token.
            this.ViewModelRation.UniqueId = this.UniqueId;
            Messenger.Default.Register<DialogMessage>(this, UniqueId, OnDialogMessageReceived);

            // Recorded once here; RefreshIfSameFundAccount compares the later cached account
            // against it before refreshing.
            FundAccount = CoreCache.Instance().CurrentUserInfo[C.FundAccount];

            // Registered without a token, so every CtrlMessage arrives here and the handler
            // filters by type.
            Messenger.Default.Register<CtrlMessage>(this, OnCtrlMessageReceived);
            this.IsVisibleChanged += OnViewIsVisibleChanged;
        }
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Ralrorio.Control.UserButton;
            if (button != null)
            {
                // Only ButtonRationQuery is handled; any other UserButton does nothing.
                if (button == ButtonRationQuery)//配股查询按钮
                {
                    // Once set, Marked stays true and lets OnRefreshClick and
                    // OnViewIsVisibleChanged query again.
                    ButtonRationQuery.Marked = true;
                    BorderRationQuery.Visibility = Visibility.Visible;

                    this.ViewModelRation.RequestRationQuery("");
                }
            }
        }
        /// <summary>
        /// 刷新点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRefreshClick(object sender, RoutedEventArgs e)
        {
            // Until the query button has been clicked once, a refresh does nothing.
            if (ButtonRationQuery.Marked)
            {
                //当前显示视图为配股查询
                this.ViewModelRation.RequestRationQuery("");
            }
        }
        /// <summary>
        /// 按钮操作点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonOperationClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            // Each row button carries its RationQueryModel as CommandParameter; a null sender or
            // another parameter type gives null and no action.
            var rationQueryModel = button?.CommandParameter as RationQueryModel;
            if (rationQueryModel != null)
            {
                this.RationBuy(rationQueryModel);
            }
        }
        /// <summary>
        /// 双击操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnListViewRationQueryMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.DoOperation(ListViewRationQuery.SelectedIndex);
        }
        /// <summary>
        /// 配股确认
        /// </summary>
        /// <param name="rationQueryModel"></param>
        private void RationBuy(RationQueryModel rationQueryModel)
        {
            // Rows whose OperationVisible is false open no dialog.
            if (rationQueryModel != null && rationQueryModel.OperationVisible)
            {
                //操作按钮启用
                RationBuyView RationBuyView = new RationBuyView() { Owner = Application.Current.MainWindow };
                RationBuyView.Init(rationQueryModel.StockCode, rationQueryModel.StockName, rationQueryModel.TgtslNo, rationQueryModel.RemainAmount);
                // Subscribed before ShowDialog, which blocks until the dialog closes, so a
                // callback raised while it is open reaches this view.
                RationBuyView.OnRationBuyCallBack += OnRationBuyCallback;
                RationBuyView.ShowDialog();
            }
        }
        /// <summary>
        /// 配股操作
        /// </summary>
        private void DoOperation(int index)
        {

        }
        /// <summary>
        /// 配股确认回调函数
        /// </summary>
        /// <param name="values"></param>
        private void OnRationBuyCallback(params string[] values)
        {
            // Needs at least four values in this order; fewer throws IndexOutOfRangeException.
            this.ViewModelRation.RequestRationBuy(values[0], values[1], values[2], values[3]);
        }

        private void OnDialogMessageReceived(DialogMessage dlgmsg)
        {
            // Posted through SynContext, and the chosen button result is passed back to the sender
            // through ProcessCallback.
            SynContext.Post((state) =>
            {
                var result = FXMessageManager.Instance().Show(dlgmsg.Content, dlgmsg.Caption, dlgmsg.Button, dlgmsg.Icon);
                dlgmsg.ProcessCallback(result);
            }, null);
        }

        /// <summary>
        /// 处理消息：收到刷新当前产品查询的消息时，在界面线程上刷新查询
        /// </summary>
        /// <param name="message"></param>
        private void OnCtrlMessageReceived(CtrlMessage message)
        {
            if (message.Type == MessageType.RefreshCurProductAddQuery)
            {
                // Runs at once if already on the UI thread; otherwise it is queued to the
                // dispatcher.
                DispatcherHelper.CheckBeginInvokeOnUI(RefreshIfSameFundAccount);
            }
        }

        private void RefreshIfSameFundAccount()
        {
            // Example: the view was built under account A and the cache now shows B, so the
            // refresh is skipped.
            if (FundAccount == CoreCache.Instance().CurrentUserInfo[C.FundAccount])
            {
                // Passing null is fine because OnRefreshClick reads neither argument.
                this.OnRefreshClick(null, null);
            }
        }

        /// <summary>
        /// 当前View显示的时候，触发查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnViewIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the new IsVisible value; the query repeats only when the view becomes
            // visible and the button was already marked, so the first show does not query on its
            // own.
            if ((bool)e.NewValue && ButtonRationQuery.Marked)
            {
                // A null event argument is fine because Click never reads it.
                Click(ButtonRationQuery, null);
            }
        }

    }
}
