/*
 * Queries trades through CoreComm and shows the reply rows in TradeCollection, either one row per
 * trade or one summary row per group, depending on SelectedIndex. The ReqQueryTrade command sends
 * the query. The ResSpQueryTrade callback refills TradeModels under _locker and then rebuilds
 * TradeCollection on the UI thread. OnTypeSelectIndex switches between the two modes and redraws
 * only when rows already exist. Each rebuild clears and refills the same TradeCollection instance,
 * which is the one wrapped by TradeCollectionView.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.View;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;

namespace Ralrorio.Client.ViewModel
{
    public class TradeSpViewModel: CommonViewModel
    {
        private List<TradeSpModel> _tradeModels;
        private int _selectedIndex = 0;
        private ObservableCollection<TradeSpModel> _tradeCollection = new ObservableCollection<TradeSpModel>();
        private ListCollectionView _tradeCollectionView;
        /// <summary>
        /// Guards the lookup and insertion into TradeModels while a query reply is processed.
        /// </summary>
        protected readonly object _locker = new object();


        public TradeSpViewModel()
        {
            // The view wraps the collection instance that exists at construction, so later
            // rebuilds must change that instance in place for the view to follow.
            TradeCollectionView = new ListCollectionView(TradeCollection);
            TradeModels = new List<TradeSpModel>();

            SelectedIndex = 0;
            
         }

        public System.Windows.Input.ICommand ReqQueryTrade
        {
            // Each read of the property returns a new RelayCommand, which calls ReqSpQueryTrade
            // with an empty string argument.
            get { return new RelayCommand(() => {
                CoreComm.Instance().ReqSpQueryTrade("");
            }); }
        }

        public List<TradeSpModel> TradeModels
        {
            get { return _tradeModels; }
            set { _tradeModels = value; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; }
        }

        /// <summary>
        /// 选择委托类别
        /// </summary>
        /// <param name="index"></param>
        public void OnTypeSelectIndex(int index)
        {
            try
            {
                // The index is always stored, so a reply that arrives later uses the chosen mode;
                // the grid is rebuilt only once a query has returned rows.
                var changed = SelectedIndex != index;
                SelectedIndex = index;
                if (TradeModels != null&&TradeModels.Count>0)
                {
                    if (changed)
                    {

                        // Index 0 shows the detail rows; any other value shows the grouped
                        // summary.
                        if (SelectedIndex == 0)
                        {
                            OnDetail();
                        }
                        else
                        {
                            OnCollect();
                        }
                    }
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// 查看委托明细
        /// </summary>
        private void OnDetail()
        {
            TradeCollection.Clear();
            TradeModels.ForEach( model =>TradeCollection.Add(model));
            
        }
        /// <summary>
        /// 查看委托汇总
        /// </summary>
        private void OnCollect()
        {
           try
            {
                // Rows are grouped by Symbol, Name and EntrustBs, and each group's amount and
                // balance strings are parsed and summed. The price is the summed balance divided
                // by the summed amount. For example, amounts "100" and "200" with balances "1000"
                // and "2400" give an amount of 300, a balance of 3400 and a price of 11.333…. A
                // total amount of zero produces an Infinity or NaN price string. An unparsable
                // string throws, the catch swallows it, and the displayed rows stay as they were.
                List<TradeSpModel> models = TradeModels.GroupBy(model => new { model.Symbol, model.Name,model.EntrustBs }).Select(group => new TradeSpModel
                {
                    Symbol =group.Key.Symbol,
                    Name=group.Key.Name,
                    EntrustBs= group.Key.EntrustBs,
                    BusinessAmount = group.Sum(model => double.Parse(model.BusinessAmount)).ToString(),
                    BusinessBalance = group.Sum(model => double.Parse(model.BusinessBalance)).ToString(),
                BusinessPrice= ((group.Sum(model => double.Parse(model.BusinessBalance)))/(group.Sum(model => double.Parse(model.BusinessAmount)))).ToString(),
                    EntrustProp = "",
                    BusinessTime = "",
                    BusinessNo="",
                }).ToList();

                // The display is cleared only after the whole summary has been built, so a failure
                // partway through never leaves an empty grid.
                TradeCollection.Clear();
                models.ForEach(model => TradeCollection.Add(model));
            }
            catch (Exception)
            {
                
            }

        }

        #region 绑定
        public ObservableCollection<TradeSpModel> TradeCollection
        {
            get { return _tradeCollection; }
            set
            {
                _tradeCollection = value;
                this.RaisePropertyChanged("TradeCollection");
            }
        }

        public ListCollectionView TradeCollectionView
        {
            get { return _tradeCollectionView; }
            set  {
                _tradeCollectionView = value;
                this.RaisePropertyChanged("TradeCollectionView");
            }
        }
        #endregion

        /// <summary>
        /// 委托查询回报
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResSpQueryTrade(WfDataSet dataset)
        {

            //数据正确
            if (dataset.ReturnCode == 0)
            {
               

                // Each successful reply replaces all earlier rows, so the duplicate check below
                // only removes repeats within this one reply.
                TradeModels.Clear();


                dataset.Value.ForEach(dictionary =>
                {
                    // Only the first row for a given BUSINESS_NO is kept; later rows with the same
                    // number are skipped.
                    var extension = new
                    {
                        bussinessNo = dictionary[Constant.BUSINESS_NO]
                    };

                    lock (_locker)
                    {
                        //查询现有委托数据是否已经存在
                        TradeSpModel model = TradeModels.FirstOrDefault(item => item.BusinessNo == extension.bussinessNo);
                        if (model == null)
                        {
                            model = new TradeSpModel(dictionary);
                            TradeModels.Add(model);
                        }
                    }
                  
                  
                });

                // The reply may arrive on a worker thread. The rebuild is therefore run or queued
                // on the UI thread, and it reads SelectedIndex at the moment it runs.
                DispatcherHelper.CheckBeginInvokeOnUI(new Action(() =>
                {
                    if (SelectedIndex == 0)
                    {
                        OnDetail();
                    }
                    else
                    {
                        OnCollect();
                    }
                }));
            }
            //数据错误
            else
            {
                // The error text is broadcast to any Messenger listener that is registered for
                // NotificationMessage.
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }
        }

        
        /// <summary>
        /// 委托推送数据返回
        /// </summary>
        /// <param name="dataSet"></param>
        public override void ResMsgPush(WfDataSet dataSet)
        {
            if (dataSet.ReturnCode == 0)
            {
                // Push data is only written to the console, and only when Data is a string-keyed
                // dictionary; any other payload is ignored.
                Dictionary<string, object> dictionary = dataSet.Data as Dictionary<string, object>;
                if (dictionary != null)
                {
                    Console.WriteLine(dictionary["信息来源"] as string);
                }
            }
            else
            {
                Console.WriteLine(dataSet.ErrorInfo);
            }
        }
    }
}
