/*
 * Shows today's position-change records from a trade response. ResTodayPositionSerial handles a
 * successful response on the UI thread: it clears the staging list, turns each returned row into a
 * TodayPositionSerialModel, then refills the displayed ObservableCollection from that list. A
 * failed response is sent as a NotificationMessage through the MVVM Light Messenger and leaves the
 * shown rows unchanged. The plain List acts as the staging buffer, while the ObservableCollection,
 * wrapped by a ListCollectionView, is what the view displays.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Base.Util;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 当日持仓变动流水
    /// </summary>
    public class TodayPositionSerialViewModel : CommonViewModel
    {
        #region 报表

        private ObservableCollection<TodayPositionSerialModel> _settleCollection;
        private ListCollectionView _settleCollectionView;
        private List<TodayPositionSerialModel> _settleCollectionModels;

        #endregion
        /// <summary>
        /// 默认构造
        /// </summary>
        public TodayPositionSerialViewModel()
        {
            _settleCollection = new ObservableCollection<TodayPositionSerialModel>();
            // The view wraps this particular collection instance. OnDetail therefore clears and
            // refills it rather than replacing it; assigning a new SettleCollection would leave
            // SettleCollectionView still wrapping the old one.
            SettleCollectionView = new ListCollectionView(SettleCollection);
            TodayPositionSerialModels = new List<TodayPositionSerialModel>();
        }

        /// <summary>
        /// 刷新展示数据
        /// </summary>
        private void OnDetail()
        {
            // Clearing first makes each refresh replace the displayed rows instead of appending to
            // them.
            SettleCollection.Clear();
            TodayPositionSerialModels.ForEach(AddActualMatchesModel);
        }

        /// <summary>
        /// 响应交易数据
        /// </summary>
        public override void ResTodayPositionSerial(WfDataSet dataset)
        {
            if (dataset.ReturnCode == 0)
            {
                // The collection changes raise CollectionChanged, which WPF views expect on the
                // dispatcher thread. CheckBeginInvokeOnUI runs the block directly when already on
                // that thread, and otherwise queues it there.
                DispatcherHelper.CheckBeginInvokeOnUI(delegate
                {
                    // Without this clear, each new response would add its rows to those from the
                    // previous one.
                    TodayPositionSerialModels.Clear();
                    dataset.Value.ForEach(ShowTradeInfo);
                    // The display is refreshed only after every row has been converted, so the
                    // view is rebuilt once per response.
                    OnDetail();
                });
            }
            else
            {
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }
        }

        #region 属性

        /// <summary>
        /// 持仓变动流水，窗体展示数据集
        /// </summary>
        public ObservableCollection<TodayPositionSerialModel> SettleCollection
        {
            get { return _settleCollection; }
            set
            {
                _settleCollection = value;
                this.RaisePropertyChanged("SettleCollection");
            }
        }

        /// <summary>
        /// 持仓变动流水，窗体展示视图
        /// </summary>
        public ListCollectionView SettleCollectionView
        {
            get { return _settleCollectionView; }
            set
            {
                _settleCollectionView = value;
                this.RaisePropertyChanged("SettleCollectionView");
            }
        }

        /// <summary>
        /// 持仓变动流水
        /// </summary>
        public List<TodayPositionSerialModel> TodayPositionSerialModels
        {
            // The setter raises no change notification; this list serves only as the staging
            // buffer copied into SettleCollection.
            get { return _settleCollectionModels; }
            set
            {
                _settleCollectionModels = value;
            }
        }
        #endregion

        #region 其他方法

        /// <summary>
        /// 持仓变动流水，添加记录
        /// </summary>
        private void AddActualMatchesModel(TodayPositionSerialModel model)
        {
            SettleCollection.Add(model);
        }

        /// <summary>
        /// 添加交易返答数据
        /// </summary>
        private void ShowTradeInfo(Dictionary<string, string> dictionary)
        {
            // Each field is copied as a string under a key of the same name, with no parsing, so
            // amounts stay as text.
            var tmp = new TodayPositionSerialModel
            {
                InitDate = CommonUtil.GetValue(dictionary, "InitDate"), SerialNo = CommonUtil.GetValue(dictionary, "SerialNo"), CurrDate = CommonUtil.GetValue(dictionary, "CurrDate"), CurrTime = CommonUtil.GetValue(dictionary, "CurrTime"), ClientId = CommonUtil.GetValue(dictionary, "ClientId"), StockCode = CommonUtil.GetValue(dictionary, "StockCode"), StockName = CommonUtil.GetValue(dictionary, "StockName"), BusinessFlag = CommonUtil.GetValue(dictionary, "BusinessFlag"), BusinessFlagName = CommonUtil.GetValue(dictionary, "BusinessFlagName"), Remark = CommonUtil.GetValue(dictionary, "Remark"), OccurAmount = CommonUtil.GetValue(dictionary, "OccurAmount"), PostAmount = CommonUtil.GetValue(dictionary, "PostAmount"), EntrustNo = CommonUtil.GetValue(dictionary, "EntrustNo"), BizUniqueId = CommonUtil.GetValue(dictionary, "BizUniqueId"), EnableAmount = CommonUtil.GetValue(dictionary, "EnableAmount"), FetchAmount = CommonUtil.GetValue(dictionary, "FetchAmount"), BusinessDetailNo = CommonUtil.GetValue(dictionary, "BusinessDetailNo"),JoinSerialNo = CommonUtil.GetValue(dictionary, "JoinSerialNo")
            };
            TodayPositionSerialModels.Add(tmp);
            
        }
        #endregion
    }
}
