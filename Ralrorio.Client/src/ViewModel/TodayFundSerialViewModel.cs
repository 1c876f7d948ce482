/*
 * Turns a successful today-fund-serial reply into rows for a bound table of TodayFundSerialModel
 * items. ResTodayFundSerial overrides a CommonViewModel handler and checks ReturnCode. On zero it
 * moves onto the UI thread, rebuilds the TodayFundSerialModels list from the reply's row
 * dictionaries, then calls OnDetail to copy that list into SettleCollection, which
 * SettleCollectionView wraps for display. Any other code sends the reply's ErrorInfo as a
 * NotificationMessage through the default Messenger. Because the staging list and the collection
 * are cleared before refilling, each reply replaces the rows of the previous one.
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
using Ralrorio.Client.ViewModel.Model;

using System.Collections.ObjectModel;
using System.Windows.Data;


namespace Ralrorio.Client.ViewModel
{
    public class TodayFundSerialViewModel : CommonViewModel
    {
        /// <summary>
        /// OnDetail clears and refills this instance in place instead of assigning a new one, so
        /// the view built over it keeps tracking the same object.
        /// </summary>
        private ObservableCollection<TodayFundSerialModel> _settleCollection;

        private ListCollectionView _settleCollectionView;
        public TodayFundSerialViewModel()
        {
            this._settleCollection = new ObservableCollection<TodayFundSerialModel>();
            // The view is built over this constructor's collection instance; a collection later
            // assigned to SettleCollection is not seen through this view unless the view is
            // replaced too.
            this.SettleCollectionView = new ListCollectionView(SettleCollection);
            // ResTodayFundSerial calls Clear on this list without a null check, so it has to exist
            // before the first reply arrives.
            TodayFundSerialModels = new List<TodayFundSerialModel>();
        }
        /// <summary>
        /// Copies the staged list into the bound collection one Add at a time. For a 3-row reply
        /// the view sees one reset from Clear, then 3 separate add notifications.
        /// </summary>
        private void OnDetail()
        {
            SettleCollection.Clear();
            TodayFundSerialModels.ForEach(model =>
            {
                SettleCollection.Add(model);

            });

        }
        public override void ResTodayFundSerial(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {

                // The lambda runs at once when already on the UI thread and is otherwise queued,
                // so the rows may change after this method has returned.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Clearing first makes replies replace rather than append: a 5-row reply
                    // followed by a 2-row reply leaves 2 rows.
                    TodayFundSerialModels.Clear();

                    dataset.Value.ForEach(dictionary =>
                    {

                        // Each property takes the value under the key of the same name in the row
                        // dictionary.
                        var item = new TodayFundSerialModel()
                        {
                            InitDate = CommonUtil.GetValue(dictionary, "InitDate"),
                            SerialNo = CommonUtil.GetValue(dictionary, "SerialNo"),
                            CurrDate = CommonUtil.GetValue(dictionary, "CurrDate"),
                            CurrTime = CommonUtil.GetValue(dictionary, "CurrTime"),
                            ClientId = CommonUtil.GetValue(dictionary, "ClientId"),
                            MoneyType = CommonUtil.GetValue(dictionary, "MoneyType"),//币种
                            OccurBalance = CommonUtil.GetValue(dictionary, "OccurBalance"),
                            PostBalance = CommonUtil.GetValue(dictionary, "PostBalance"),
                            BusinessFlag = CommonUtil.GetValue(dictionary, "BusinessFlag"),
                            BusinessFlagName=CommonUtil.GetValue(dictionary,"BusinessFlagName"),
                            Remark = CommonUtil.GetValue(dictionary, "Remark"),
                            EntrustNo = CommonUtil.GetValue(dictionary, "EntrustNo"),
                            BizUniqueId = CommonUtil.GetValue(dictionary, "BizUniqueId"),//业务流水号
                            EnableBalance = CommonUtil.GetValue(dictionary, "EnableBalance"),
                            FetchBalance = CommonUtil.GetValue(dictionary, "FetchBalance"),
                            BusinessDetailNo = CommonUtil.GetValue(dictionary, "BusinessDetailNo"),
                            JoinSerialNo = CommonUtil.GetValue(dictionary, "JoinSerialNo"),
                        };
                        TodayFundSerialModels.Add(item);
                    });
                    OnDetail();
                });

            }
            else
            {
                // A failed reply leaves the current rows as they are; only the error text is
                // passed on.
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(dataset.ErrorInfo));
            }
        }



        public ObservableCollection<TodayFundSerialModel> SettleCollection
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
        private List<TodayFundSerialModel> _todaySettleModels;

        /// <summary>
        /// The setter raises no change notification; nothing bound reads this list, which serves
        /// only as staging for OnDetail.
        /// </summary>
        public List<TodayFundSerialModel> TodayFundSerialModels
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
