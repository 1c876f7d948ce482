/*
 * Shows the client's daily settlement summary as rows of TodaySettleModel in a bound table, and
 * exposes a command to request it. ReqTodaySettle returns a command that calls CoreComm's request.
 * ResTodaySettle overrides a CommonViewModel handler and processes a reply. When ReturnCode is
 * zero it rebuilds TodaySettleModels from the reply's row dictionaries on the UI thread, then
 * OnDetail copies that list into SettleCollection, which SettleCollectionView wraps for display. A
 * non-zero code instead sends ErrorInfo as a NotificationMessage through the default Messenger.
 * Requests and replies meet only through the override, since the command itself touches none of
 * this state.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using System.Collections.Generic;

using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;

using System.Collections.ObjectModel;
using System.Windows.Data;
using Ralrorio.Client.ViewModel.Model;


namespace Ralrorio.Client.ViewModel
{
    public class TodaySettleViewModel : CommonViewModel
    {
        /// <summary>
        /// Always cleared and refilled in place, because the view in SettleCollectionView wraps
        /// this particular instance.
        /// </summary>
        private ObservableCollection<TodaySettleModel> _settleCollection;

        private ListCollectionView _settleCollectionView;
        public TodaySettleViewModel()
        {
             this._settleCollection = new ObservableCollection<TodaySettleModel>();
             // The view is tied to the collection created on the line above. Assigning a new
             // SettleCollection later does not update what this view shows unless the view is
             // rebuilt as well.
             this.SettleCollectionView = new ListCollectionView(SettleCollection);
            // ResTodaySettle calls Clear on this list without checking it, so it is created here
            // before any reply can arrive.
            TodaySettleModels = new List<TodaySettleModel>();
        }

        public System.Windows.Input.ICommand ReqTodaySettle
        {
            get 
            {
                // A new RelayCommand is built on every read of this property. Running it only
                // sends the request for the default money type "0"; the account is the logged-in
                // one. The table changes only when ResTodaySettle handles a reply.
                return new RelayCommand(() => 
                {
                    CoreComm.Instance().ReqTodaySettle("0", "");
                });
            }
        }

        /// <summary>
        /// Mirrors the staged list into the observable collection. With 2 staged rows, a bound view
        /// sees a reset from Clear and then 2 individual add notifications.
        /// </summary>
        private void OnDetail()
        {
            SettleCollection.Clear();
            TodaySettleModels.ForEach(model =>
            {
                SettleCollection.Add(model);
               
            });
      
        }
        public override void ResTodaySettle(WfDataSet dataset) 
        {
            // Zero is the only success code; every other value takes the error branch.
            if (dataset.ReturnCode == 0)
            {
               
                // When called off the UI thread, the work is queued to the dispatcher and runs
                // later, so the collection is only changed on the thread that owns the bound view.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Clearing before parsing makes each reply replace the previous one instead of
                    // adding to it: 4 rows then 1 row leaves 1.
                    TodaySettleModels.Clear();

                    dataset.Value.ForEach(dictionary =>
                    {

                        // Each property is taken from the key of the same name in this row's
                        // dictionary.
                        var item = new TodaySettleModel()
                        {
                            InitDate=CommonUtil.GetValue(dictionary,"InitDate"),
                            MoneyType = CommonUtil.GetValue(dictionary, "MoneyType"),
                            ClientId=CommonUtil.GetValue(dictionary,"ClientId"),
                            ClientName=CommonUtil.GetValue(dictionary,"ClientName"),
                            BranchNo=CommonUtil.GetValue(dictionary,"BranchNo"),
                            BranchName=CommonUtil.GetValue(dictionary,"BranchName"),
                            CurrentBalance=CommonUtil.GetValue(dictionary,"CurrentBalance"),
                            PositionBalance=CommonUtil.GetValue(dictionary,"PositionBalance"),

                            InBalance=CommonUtil.GetValue(dictionary,"InBalance"),
                            OutBalance=CommonUtil.GetValue(dictionary,"OutBalance"),
                            BuyInTimes=CommonUtil.GetValue(dictionary,"BuyInTimes"),
                            BuyInBalance=CommonUtil.GetValue(dictionary,"BuyInBalance"),
                            BuyInFee=CommonUtil.GetValue(dictionary,"BuyInFee"),
                            BuyOutTimes=CommonUtil.GetValue(dictionary,"BuyOutTimes"),
                            BuyOutBalance=CommonUtil.GetValue(dictionary,"BuyOutBalance"),
                            BuyOutFee=CommonUtil.GetValue(dictionary,"BuyOutFee"),
                            PreorderBalance=CommonUtil.GetValue(dictionary,"PreorderBalance"),

                            PreorderFee=CommonUtil.GetValue(dictionary,"PreorderFee"),
                            SaleBalance=CommonUtil.GetValue(dictionary,"SaleBalance"),
                            SaleFee=CommonUtil.GetValue(dictionary,"SaleFee"),
                            
                        };
                        TodaySettleModels.Add(item);
                    });
                    // Runs only after every row of the reply has been parsed into the staging
                    // list.
                    OnDetail();
                });

            }
            else
            {
                // The rows from the last successful reply stay on screen; only the error text is
                // published.
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(dataset.ErrorInfo));
            }
        }



        public ObservableCollection<TodaySettleModel> SettleCollection
        {
            get 
            {
                return this._settleCollection;
            }
            set 
            {
                this._settleCollection = value;
                this.RaisePropertyChanged("SettleCollection");
            }
        }

        public ListCollectionView SettleCollectionView
        {
            get 
            {
                return this._settleCollectionView;
            }
            set 
            {
                this._settleCollectionView = value;
                this.RaisePropertyChanged("SettleCollectionView");
            }
        }
        private List<TodaySettleModel> _todaySettleModels;

        /// <summary>
        /// The setter raises no notification. This list is just the staging area that
        /// ResTodaySettle fills and OnDetail reads.
        /// </summary>
        public List<TodaySettleModel> TodaySettleModels
        {
            get
            {
                return this._todaySettleModels;
            }
            set
            {
                this._todaySettleModels = value;
            }
        }
    }
}
