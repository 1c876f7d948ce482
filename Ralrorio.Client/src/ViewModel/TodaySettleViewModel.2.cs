/*
 * Builds the view's rows from the server's settlement reply for the current day. The
 * ReqTodaySettle command sends the request through CoreComm, and the reply later arrives in the
 * ResTodaySettle override. On success that override moves onto the UI thread, rebuilds the
 * TodaySettleModels staging list through CreateDetail and copies it into SettleCollection, which
 * SettleCollectionView wraps for binding. On failure it broadcasts the error text through the
 * MvvmLight messenger. Request and response are separate calls, so the rows change only when a
 * reply comes back, not when the command runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight.Command;
using System.Windows.Data;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using GalaSoft.MvvmLight.Messaging;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Client.ViewModel.Util;
using Ralrorio.Base.Util;
using GalaSoft.MvvmLight.Threading;

namespace Ralrorio.Client.ViewModel
{
    public class TodaySettleViewModel : CommonViewModel
    {
        /// <summary>
        /// The collection is created before the view, because the ListCollectionView is built once
        /// over that exact collection object.
        /// </summary>
        public TodaySettleViewModel()
        {
            _settleCollection = new ObservableCollection<TodaySettleModel>();
            SettleCollectionView = new ListCollectionView(SettleCollection);
            TodaySettleModels =new List<TodaySettleModel>();
        }

        public System.Windows.Input.ICommand ReqTodaySettle
        {
            get
            {
                // A new RelayCommand is built on every get. It asks the server for the logged-in
                // account's settlement in the default money type "0" with an empty second
                // argument; the result arrives later in ResTodaySettle.
                return new RelayCommand(() => { CoreComm.Instance().ReqTodaySettle("0", ""); });
            }
        }
        
        /// <summary>
        /// Copies the staged list into the bound collection in order, raising one Reset and then
        /// one Add event for each row. Its only caller runs on the UI thread, which an
        /// ObservableCollection bound to WPF controls requires.
        /// </summary>
        private void OnDetail()
        {
            SettleCollection.Clear();
            TodaySettleModels.ForEach(t => this.SettleCollection.Add(t));
        }

        /// <summary>
        /// Server callback for the request sent by ReqTodaySettle, called with the returned data
        /// set.
        /// </summary>
        public override void ResTodaySettle(WfDataSet dataset)
        {
            // A return code of 0 means success; any other value goes to the messenger branch.
            if (dataset.ReturnCode == 0)
            {
                // CheckBeginInvokeOnUI runs the lambda inline when already on the UI thread and
                // otherwise posts it to the dispatcher, so the rebuild may finish after this
                // method has returned.
                DispatcherHelper.CheckBeginInvokeOnUI(() => 
                {
                    // Clearing first means a second reply replaces the earlier rows instead of
                    // adding to them.
                    TodaySettleModels.Clear();
                    dataset.Value.ForEach(this.CreateDetail);
                    OnDetail();
                });
            }
            else
            {
                // The error path leaves both lists untouched, so the last successful settlement
                // stays visible.
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(dataset.ErrorInfo));
            }
        }

        private ObservableCollection<TodaySettleModel> _settleCollection;

        public ObservableCollection<TodaySettleModel> SettleCollection
        {
            get { return _settleCollection; }
            set 
            {
                _settleCollection = value;
                RaisePropertyChanged("SettleCollection");
            }
        }

        private ListCollectionView _settleCollectionView;

        public ListCollectionView SettleCollectionView
        {
            get { return _settleCollectionView; }
            set 
            { _settleCollectionView = value;
                RaisePropertyChanged("SettleCollectionView");
            }
        }

        /// <summary>
        /// Staging list filled by CreateDetail and copied into SettleCollection by OnDetail.
        /// </summary>
        public List<TodaySettleModel> TodaySettleModels { get; set; }

        private void AddDetail(TodaySettleModel model)
        {
            SettleCollection.Add(model);
        }

        /// <summary>
        /// Converts one settlement record into a TodaySettleModel. All fields use FundInfoUtil key
        /// constants except the client id, which uses the literal key "clientId".
        /// </summary>
        private void CreateDetail(Dictionary<string, string> dictionary)
        {
            TodaySettleModel dataModel = new TodaySettleModel();
            dataModel.InitDate = CommonUtil.GetValue(dictionary, FundInfoUtil.InitDate); //初始日期
            dataModel.MoneyType = CommonUtil.GetValue(dictionary, FundInfoUtil.MoneyType); //币种
            dataModel.ClientId = CommonUtil.GetValue(dictionary, "clientId"); //客户号
            dataModel.ClientName = CommonUtil.GetValue(dictionary, FundInfoUtil.ClientName); //客户名称
            dataModel.BranchNo = CommonUtil.GetValue(dictionary, FundInfoUtil.BranchNo); //机构号
            dataModel.BranchName = CommonUtil.GetValue(dictionary, FundInfoUtil.BranchName); //机构名称
            dataModel.CurrentBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.CurrentBalance); //当前余额
            dataModel.PositionBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.PositionBalance); //持仓金额
            dataModel.InBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.InBalance); //入金金额
            dataModel.OutBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.OutBalance); //出金金额
            dataModel.BuyInTimes = CommonUtil.GetValue(dictionary, FundInfoUtil.BuyInTimes); //买入成交笔数
            dataModel.BuyInBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.BuyInBalance); //买入成交金额
            dataModel.BuyInFee = CommonUtil.GetValue(dictionary, FundInfoUtil.BuyInFee); //买入成交费用
            dataModel.BuyOutTimes = CommonUtil.GetValue(dictionary, FundInfoUtil.BuyOutTimes); //卖出成交笔数
            dataModel.BuyOutBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.BuyOutBalance); //卖出成交金额
            dataModel.BuyOutFee = CommonUtil.GetValue(dictionary, FundInfoUtil.BuyOutFee); //卖出成交费用
            dataModel.PreorderBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.PreorderBalance); //预开仓冻结资金
            dataModel.PreorderFee = CommonUtil.GetValue(dictionary, FundInfoUtil.PreorderFee); //预开仓委托的费用
            dataModel.SaleBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.SaleBalance); //预平仓冻结资金
            dataModel.SaleFee = CommonUtil.GetValue(dictionary, FundInfoUtil.SaleFee); //预平仓委托的费用
            // Only the staging list is appended here; the bound collection is refreshed later in a
            // single pass by OnDetail.
            TodaySettleModels.Add(dataModel);

        }

    }
}
