/*
 * Shows today's settlement data and two serial lists for the current account. The settlement list
 * asks its view model for data when the view is built and again on each RefreshCurQuerySp message.
 * The fund and position serial lists send their own requests each time they become visible.
 */
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.BaseCtrl;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.Common;
using System.Windows;


namespace Ralrorio.Client.View.OrderSp
{
    /// <summary>
    /// SettleView.xaml 的交互逻辑
    /// </summary>
    public partial class SettleView : CommonQuoteView
    {
        public SettleView()
        {
            InitializeComponent();
            // OnRefresh runs before FundAccount is set, which is fine because it only checks the
            // settlement list's visibility and view model.
            OnRefresh(null, null);
            FundAccount = CoreCache.Instance().CurrentUserInfo["Account"];
            // Other message types are ignored. The refresh is marshalled to the UI thread and
            // happens only while the cache's current account still equals the one captured here.
            Messenger.Default.Register<CtrlMessage>(this, message =>
                {
                    if (message.Type == MessageType.RefreshCurQuerySp)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                if (FundAccount == CoreCache.Instance().CurrentUserInfo["Account"])
                                {
                                    OnRefresh(null, null);
                                }
                            });
                    }
                });
            // IsVisibleChanged fires on both showing and hiding, so each handler checks Visibility
            // before sending its request.
            ListViewFundSerial.IsVisibleChanged += UpdateFundSerialList;
            ListViewPositionSerial.IsVisibleChanged += UpdatePositionSerialList;
        }
        
        private void OnRefresh(object sender,RoutedEventArgs e)
        {
            // A DataContext that is null or not a TodaySettleViewModel makes the conditional call
            // do nothing.
            if (ListViewSettle.Visibility == Visibility.Visible)
            {
                (ListViewSettle.DataContext as ViewModel.TodaySettleViewModel)?.ReqTodaySettle.Execute(null);
            }
        }

        private void UpdateFundSerialList(object sender,DependencyPropertyChangedEventArgs args)
        {
            if (ListViewFundSerial.Visibility == Visibility.Visible)
            {
                // The call's result, if any, is not used here.
                CoreComm.Instance().ReqTodayFundSerial("CNY", "");
            }
        }

        private void UpdatePositionSerialList(object sender, DependencyPropertyChangedEventArgs args)
        {
            if (ListViewPositionSerial.Visibility == Visibility.Visible)
            {
                CoreComm.Instance().ReqTodayPositionSerial("");
            }
        }
    }
}
