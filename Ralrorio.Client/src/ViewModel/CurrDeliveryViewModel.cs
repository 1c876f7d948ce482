/*
 * Loads the day's trades from CoreComm and shows them in one of two ways, picked by a tab: each
 * trade as its own row, or rows summed per StockCode, StockName and EntrustBs. ResQueryDelivery
 * parses each reply dictionary into a CurrDeliveryModel and keeps them in CurrDeliveryModels. It
 * then fills DeliveryCollection for the current SelectedIndex. OnTypeSelectIndex switches the tab
 * and rebuilds DeliveryCollection from the stored trades without a new request.
 */
namespace Ralrorio.Client.ViewModel {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Data;
    using System.Windows.Input;
    using Base;
    using Ralrorio.Base.Common;
    using Ralrorio.Base.Util;
    using Common;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using GalaSoft.MvvmLight.Threading;
    using Model;
    using Ralrorio.Client.Core;

    public class CurrDeliveryViewModel : CommonViewModel {
        /// <summary>
        /// 0 selects the detail rows. Any other value selects the summary, both in
        /// OnTypeSelectIndex and in ResQueryDelivery.
        /// </summary>
        private int _selectedIndex;

        /// <summary>
        /// This is the displayed rows. OnDetail and OnCollect clear and refill this same instance
        /// rather than replacing it.
        /// </summary>
        private ObservableCollection<CurrDeliveryModel> _deliveryCollection;

        /// <summary>
        /// This view wraps the collection that exists at construction. The DeliveryCollection
        /// setter does not rebuild it.
        /// </summary>
        private ListCollectionView _deliveryCollectionView;

        /// <summary>
        /// Holds the last parsed reply in reply order. It is the source for both the detail and the
        /// summary view.
        /// </summary>
        private List<CurrDeliveryModel> _currDeliveryModels;

        public CurrDeliveryViewModel() {
            _deliveryCollection=new ObservableCollection<CurrDeliveryModel>();
            // DeliveryCollection must exist before it can be wrapped here.
            DeliveryCollectionView=new ListCollectionView(DeliveryCollection);
            CurrDeliveryModels=new List<CurrDeliveryModel>();
        }

        /// <summary>
        /// Each get returns a new RelayCommand. Running it sends the query with an empty argument,
        /// and the reply arrives through ResQueryDelivery.
        /// </summary>
        public ICommand ReqQueryDelivery => new RelayCommand(() => { CoreComm.Instance().ReqQueryDelivery(""); });


        public int SelectedIndex {
            get { return _selectedIndex; }
            set { _selectedIndex = value; }
        }

        #region 交易类型选择Tab

        /// <summary>
        /// 交易类型选择
        /// </summary>
        /// <param name="index"></param>
        public void OnTypeSelectIndex(int index) {
            try {
                // The tab index is always stored; the rows are rebuilt only when trades are
                // loaded and it differs. A later response is shown using the stored tab.
                var changed = SelectedIndex != index;
                SelectedIndex = index;
                // Nothing is rebuilt when no trades are loaded yet, or when the tab already
                // selected is chosen again.
                if (CurrDeliveryModels != null && CurrDeliveryModels.Count > 0 && changed) {
                    //明细
                    if (SelectedIndex == 0) {
                        OnDetail();
                    }
                    //汇总
                    else {
                        OnCollect();
                    }
                }
            }
            catch (Exception) {
            }
           
        }
        #endregion


        /// <summary>
        /// 当日成交明细
        /// </summary>
        private void OnDetail() {
            // Replaces the shown rows with the stored trades, unchanged and in reply order.
            DeliveryCollection.Clear();
            CurrDeliveryModels.ForEach(model => { DeliveryCollection.Add(model); });
        }


        /// <summary>
        /// 当日成交汇总
        /// </summary>
        private void OnCollect() {
            try {
                // One row is built per StockCode, StockName and EntrustBs combination. Amounts and
                // balances are summed, and the price is total balance divided by total amount. For
                // example, amounts 100 and 200 with balances 1000 and 2500 give "300", "3500.00"
                // and price 3500/300 = "11.667". Any field that double.Parse rejects, such as ""
                // stored for a missing field, throws before the Clear below. In that case the
                // catch leaves the previously shown rows in place.
                var modelList = CurrDeliveryModels
                    .GroupBy(models => new {
                        models.StockCode,
                        models.StockName,
                        models.EntrustBs
                    })
                    .Select(models => new CurrDeliveryModel {
                        StockCode = models.Key.StockCode,
                        StockName = models.Key.StockName,
                        EntrustBs = models.Key.EntrustBs,
                        BusinessAmount = models.Sum(model => double.Parse(model.BusinessAmount)).ToString("f0"),
                        BusinessBalance = models.Sum(model => double.Parse(model.BusinessBalance)).ToString("f2"),
                        BusinessPrice =
                            (models.Sum(model => double.Parse(model.BusinessBalance))/
                             models.Sum(model => double.Parse(model.BusinessAmount))).ToString("f3"),
                        OccurBalance = models.Sum(model => double.Parse(model.OccurBalance)).ToString("f2"),
                        Fare = models.Sum(model => double.Parse(model.Fare)).ToString("f2"),
                        ProfitBalance = models.Sum(model => double.Parse(model.ProfitBalance)).ToString("f2"),
                        LossBalance = models.Sum(model => double.Parse(model.LossBalance)).ToString("f2"),
                        ProfitDeductBalance = models.Sum(model => double.Parse(model.ProfitDeductBalance)).ToString("f2"),
                    })
                    .ToList();
                // The rows are cleared only after the whole summary has been built.
                DeliveryCollection.Clear();
                modelList.ForEach(model => { DeliveryCollection.Add(model); });
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Replies are not filtered by token. A non-zero ReturnCode only broadcasts ErrorInfo as a
        /// NotificationMessage through the default Messenger.
        /// </summary>
        public override void ResQueryDelivery(WfDataSet dataset) {
            if (dataset.ReturnCode == 0) {
                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    // The old trades are dropped first, so an empty reply leaves the displayed
                    // rows rebuilt from no trades.
                    CurrDeliveryModels.Clear();
                    dataset.Value.ForEach(
                        dictionary => {
                            // Every field missing from the dictionary becomes "". EntrustBs is
                            // converted by ParseName<EnumEntrustBs> before being stored.
                            var currDeliveryModel = new CurrDeliveryModel() {
                                BusinessName =
                                    dictionary.ContainsKey(CoreComm.F_ExchangeName)
                                        ? dictionary[CoreComm.F_ExchangeName]
                                        : "",
                                StockCode =
                                    dictionary.ContainsKey(CoreComm.F_SecurityCode)
                                        ? dictionary[CoreComm.F_SecurityCode]
                                        : "",
                                StockName =
                                    dictionary.ContainsKey(CoreComm.F_SecurityName)
                                        ? dictionary[CoreComm.F_SecurityName]
                                        : "",
                                EntrustBs =
                                    (dictionary.ContainsKey(CoreComm.F_EntrustBs)
                                        ? dictionary[CoreComm.F_EntrustBs]
                                        : "")
                                        .ParseName<EnumEntrustBs>(),
                                BusinessAmount =
                                    dictionary.ContainsKey(CoreComm.F_BusinessAmount)
                                        ? dictionary[CoreComm.F_BusinessAmount]
                                        : "",
                                BusinessPrice =
                                    dictionary.ContainsKey(CoreComm.F_BusinessPrice)
                                        ? dictionary[CoreComm.F_BusinessPrice]
                                        : "",
                                BusinessBalance =
                                    dictionary.ContainsKey(CoreComm.F_BusinessBalance)
                                        ? dictionary[CoreComm.F_BusinessBalance]
                                        : "",
                                OccurBalance =
                                    dictionary.ContainsKey(CoreComm.F_OccurBalance)
                                        ? dictionary[CoreComm.F_OccurBalance]
                                        : "",
                                PostAmount =
                                    dictionary.ContainsKey(CoreComm.F_PostAmount) ? dictionary[CoreComm.F_PostAmount] : "",
                                PostBalance =
                                    dictionary.ContainsKey(CoreComm.F_PostBalance) ? dictionary[CoreComm.F_PostBalance] : "",
                                Fare = dictionary.ContainsKey(CoreComm.F_Fare) ? dictionary[CoreComm.F_Fare] : "",
                                BusinessTime =
                                    dictionary.ContainsKey(CoreComm.F_BusinessTime)
                                        ? dictionary[CoreComm.F_BusinessTime]
                                        : "",
                                InitDate =
                                    dictionary.ContainsKey(CoreComm.F_InitDate) ? dictionary[CoreComm.F_InitDate] : "",
                                ProfitBalance =
                                    dictionary.ContainsKey(CoreComm.F_ProfitBalance)
                                        ? dictionary[CoreComm.F_ProfitBalance]
                                        : "",
                                LossBalance =
                                    dictionary.ContainsKey(CoreComm.F_LossBalance)
                                        ? dictionary[CoreComm.F_LossBalance]
                                        : "",
                                ProfitDeductBalance =
                                    dictionary.ContainsKey(CoreComm.F_ProfitDeductBalance)
                                        ? dictionary[CoreComm.F_ProfitDeductBalance]
                                        : ""
                            };
                            CurrDeliveryModels.Add(currDeliveryModel);
                        });
                    // SelectedIndex is read when this runs. If the tab was switched before any
                    // trades were loaded, the stored index still picks the right view here.
                    DispatcherHelper.CheckBeginInvokeOnUI(() => {
                        if (SelectedIndex == 0) {
                            OnDetail();
                        }
                        else {
                            OnCollect();
                        }
                    });
                });
            }
            else {
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged for a new instance. Clear and Add on the existing
        /// instance are reported by the collection itself.
        /// </summary>
        public ObservableCollection<CurrDeliveryModel> DeliveryCollection {
            get { return _deliveryCollection; }
            set {
                _deliveryCollection = value;
                RaisePropertyChanged(()=> DeliveryCollection);
            }
        }

        public ListCollectionView DeliveryCollectionView {
            get { return _deliveryCollectionView; }
            set {
                _deliveryCollectionView = value;
                RaisePropertyChanged(() => DeliveryCollectionView);
            }
        }

        /// <summary>
        /// No change notification is raised here. The list is only read to build
        /// DeliveryCollection, and ResQueryDelivery clears and refills it on the UI thread.
        /// </summary>
        public List<CurrDeliveryModel> CurrDeliveryModels {
            get { return _currDeliveryModels; }
            set { _currDeliveryModels = value; }
        }
    }
}
