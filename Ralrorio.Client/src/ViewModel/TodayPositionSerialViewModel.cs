/*
 * Turns a successful today-position-serial reply into rows of TodayPositionSerialModel for a bound
 * table. ResTodayPositionSerial overrides a CommonViewModel handler. When ReturnCode is zero it
 * hands its work to the UI dispatcher, which empties and refills TodayPositionSerialModels with
 * one model per row dictionary and then calls OnDetail to mirror that list into SettleCollection.
 * SettleCollectionView is a ListCollectionView over that collection and is what a view binds to.
 * Any non-zero code sends ErrorInfo as a NotificationMessage on the default Messenger and leaves
 * the rows unchanged.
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
    public class TodayPositionSerialViewModel : CommonViewModel
    {
        /// <summary>
        /// Kept as one instance that is cleared and refilled, since SettleCollectionView was built
        /// around this exact object.
        /// </summary>
        private ObservableCollection<TodayPositionSerialModel> _settleCollection;

        private ListCollectionView _settleCollectionView;
        public TodayPositionSerialViewModel()
        {
             this._settleCollection = new ObservableCollection<TodayPositionSerialModel>();
             // Assigning through the property raises a SettleCollectionView change. Replacing
             // SettleCollection afterwards would not rebuild this view.
             this.SettleCollectionView = new ListCollectionView(SettleCollection);
            // Must be non-null before any reply, because the dispatched lambda clears it directly.
            TodayPositionSerialModels = new List<TodayPositionSerialModel>();
        }
        /// <summary>
        /// Runs inside the dispatched lambda, so the observable collection only changes on the UI
        /// thread. Each Add raises its own notification, so 4 staged rows give one reset and then 4
        /// adds.
        /// </summary>
        private void OnDetail()
        {
            SettleCollection.Clear();
            TodayPositionSerialModels.ForEach(model =>
            {
                SettleCollection.Add(model);

            });
      
        }
        public override void ResTodayPositionSerial(WfDataSet dataset) 
        {
            // Only a return code of zero counts as success.
            if (dataset.ReturnCode == 0)
            {
              
                // If the reply arrives off the UI thread, the rebuild is queued and runs after
                // this method returns.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Emptying the staging list means the table always shows just the latest
                    // reply: a reply of 3 rows after one of 6 leaves 3.
                    TodayPositionSerialModels.Clear();

                    dataset.Value.ForEach(dictionary =>
                    {
                      
                        // Every property is read from the same-named key of the current row
                        // dictionary.
                        var item = new TodayPositionSerialModel()
                        {
                            InitDate=CommonUtil.GetValue(dictionary,"InitDate"),
                            SerialNo=CommonUtil.GetValue(dictionary,"SerialNo"),
                            CurrDate=CommonUtil.GetValue(dictionary,"CurrDate"),
                            CurrTime=CommonUtil.GetValue(dictionary,"CurrTime"),
                            ClientId=CommonUtil.GetValue(dictionary,"ClientId"),
                            StockCode=CommonUtil.GetValue(dictionary,"StockCode"),
                            StockName=CommonUtil.GetValue(dictionary,"StockName"),
                            BusinessFlag=CommonUtil.GetValue(dictionary,"BusinessFlag"),
                            BusinessFlagName=CommonUtil.GetValue(dictionary,"BusinessFlagName"),
                            Remark = CommonUtil.GetValue(dictionary, "Remark"),
                            OccurAmount=CommonUtil.GetValue(dictionary,"OccurAmount"),
                            PostAmount=CommonUtil.GetValue(dictionary,"PostAmount"),
                            EntrustNo=CommonUtil.GetValue(dictionary,"EntrustNo"),
                            BizUniqueId = CommonUtil.GetValue(dictionary, "BizUniqueId"),
                            EnableAmount=CommonUtil.GetValue(dictionary,"EnableAmount"),
                            FetchAmount=CommonUtil.GetValue(dictionary,"FetchAmount"),
                            BusinessDetailNo=CommonUtil.GetValue(dictionary,"BusinessDetailNo"),
                            JoinSerialNo=CommonUtil.GetValue(dictionary,"JoinSerialNo"),   
                        };
                        TodayPositionSerialModels.Add(item);
                    });
                    // Called after the whole reply has been staged, so the bound collection is
                    // refilled in one pass instead of row by row as the rows are parsed.
                    OnDetail();
                });

            }
            else
            {
                // On failure no rows are touched; whoever subscribes to NotificationMessage
                // decides how the error text is shown.
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(dataset.ErrorInfo));
            }
        }



        public ObservableCollection<TodayPositionSerialModel> SettleCollection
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
        private List<TodayPositionSerialModel> _todayPositionSerialModels;

        /// <summary>
        /// A plain property with no change notification; it is only a staging list that OnDetail
        /// copies from.
        /// </summary>
        public List<TodayPositionSerialModel> TodayPositionSerialModels
        {
            get
            {
                return this._todayPositionSerialModels;
            }
            set
            {
                this._todayPositionSerialModels = value;
            }
        }
    }
}
