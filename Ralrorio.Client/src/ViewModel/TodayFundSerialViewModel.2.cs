/*
 * Turns a successful fund-serial response into display rows. ResTodayFundSerial overrides a
 * CommonViewModel callback and moves onto the UI thread. There it rebuilds TodayFundSerialModels
 * by mapping each returned dictionary through CreateDetail, and OnDetail then copies that list
 * into SettleCollection, which SettleCollectionView wraps for binding. A nonzero return code
 * instead broadcasts the error text through the MvvmLight messenger and leaves the current rows as
 * they were. The plain list works as a staging buffer, so the bound collection is touched only
 * after every row of the response has been built.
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
    public class TodayFundSerialViewModel : CommonViewModel
    {
        /// <summary>
        /// The field is assigned before the view is created, because the view is built once over
        /// that exact collection object.
        /// </summary>
        public TodayFundSerialViewModel()
        {
            _settleCollection = new ObservableCollection<TodayFundSerialModel>();
            SettleCollectionView = new ListCollectionView(SettleCollection);
            TodayFundSerialModels = new List<TodayFundSerialModel>();
        }

       
        
        /// <summary>
        /// Replaces the bound rows with the staged list in the same order. Clear raises one Reset
        /// and each Add raises its own change event, so 3 staged rows produce 1 Reset and 3 Add
        /// notifications. It is reached only from the UI-thread lambda in ResTodayFundSerial.
        /// </summary>
        private void OnDetail()
        {
            SettleCollection.Clear();
            TodayFundSerialModels.ForEach(t => this.SettleCollection.Add(t));
        }

       
        /// <summary>
        /// 请求当天资金查询回调
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResTodayFundSerial(WfDataSet dataset)
        {
            // Only a return code of 0 is treated as success; any other value takes the error
            // branch.
            if (dataset.ReturnCode == 0)
            {
                // CheckBeginInvokeOnUI runs the lambda at once when already on the UI thread and
                // otherwise queues it on the dispatcher, so this method can return before the rows
                // are rebuilt.
                DispatcherHelper.CheckBeginInvokeOnUI(() => 
                {
                    // Clearing first stops a repeated response from appending its records after
                    // those of the previous one.
                    TodayFundSerialModels.Clear();
                    dataset.Value.ForEach(this.CreateDetail);
                    OnDetail();                    
                });
            }
            else
            {
                // On failure neither list is cleared, so the rows from the last successful
                // response stay on screen.
                Messenger.Default.Send<NotificationMessage>(new NotificationMessage(dataset.ErrorInfo));
            }
        }

        private ObservableCollection<TodayFundSerialModel> _settleCollection;

        public ObservableCollection<TodayFundSerialModel> SettleCollection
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
        /// Staging list written by CreateDetail and read by OnDetail; it is not bound to the view
        /// directly.
        /// </summary>
        public List<TodayFundSerialModel> TodayFundSerialModels { get; set; }

        private void AddDetail(TodayFundSerialModel model)
        {
            SettleCollection.Add(model);
        }

        /// <summary>
        /// Maps one response record to a model, field by field. Most keys come from FundInfoUtil
        /// constants, but the client id is read with the literal key "clientId".
        /// </summary>
        private void CreateDetail(Dictionary<string, string> dictionary)
        {
            TodayFundSerialModel dataModel = new TodayFundSerialModel();
            dataModel.InitDate = CommonUtil.GetValue(dictionary, FundInfoUtil.InitDate); //初始日期
            dataModel.SerialNo = CommonUtil.GetValue(dictionary, FundInfoUtil.SerialNo); //发生事务流水号
            dataModel.CurrDate = CommonUtil.GetValue(dictionary, FundInfoUtil.CurrDate); //当前日期
            dataModel.CurrTime = CommonUtil.GetValue(dictionary, FundInfoUtil.CurrTime); //当前时间
            dataModel.ClientId = CommonUtil.GetValue(dictionary, "clientId"); //客户号
            dataModel.MoneyType = CommonUtil.GetValue(dictionary, FundInfoUtil.MoneyType); //币种
            dataModel.OccurBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.OccurBalance); //本次发生数
            dataModel.PostBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.PostBalance); //本次发生后余额
            dataModel.BusinessFlag = CommonUtil.GetValue(dictionary, FundInfoUtil.BusinessFlag); //操作代码
            dataModel.BusinessFlagName = CommonUtil.GetValue(dictionary, FundInfoUtil.BusinessFlagName); //业务代码名称
            dataModel.Remark = CommonUtil.GetValue(dictionary, FundInfoUtil.Remark); //备注
            dataModel.EntrustNo = CommonUtil.GetValue(dictionary, FundInfoUtil.EntrustNo); //委托编号
            dataModel.BizUniqueId = CommonUtil.GetValue(dictionary, FundInfoUtil.BizUniqueId); //业务唯一ID
            dataModel.EnableBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.EnableBalance); //可取金额
            dataModel.FetchBalance = CommonUtil.GetValue(dictionary, FundInfoUtil.FetchBalance); //可取现金额
            dataModel.BusinessDetailNo = CommonUtil.GetValue(dictionary, FundInfoUtil.BusinessDetailNo); //业务明细流水号
            dataModel.JoinSerialNo = CommonUtil.GetValue(dictionary, FundInfoUtil.JoinSerialNo); //关联流水号
            // The model goes into the staging list, not into the bound collection; OnDetail copies
            // it across later.
            TodayFundSerialModels.Add(dataModel);

        }

    }
}
