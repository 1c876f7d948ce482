/*
 * Keeps today's delivery records and shows them in DeliveryCollection either as raw detail rows or
 * as per-stock summaries. ResQueryDelivery rebuilds CurrDeliveryModels from the reply dictionaries
 * on the UI thread. It then refills DeliveryCollection through OnDetail or OnCollect, chosen by
 * SelectedIndex. OnTypeSelectIndex changes the mode and rebuilds from the stored rows without a
 * new request. DeliveryCollectionView wraps DeliveryCollection, so every Clear and Add made by the
 * two fill methods shows through that view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Ralrorio.Base.Common;
using Ralrorio.Client.Common;
using Ralrorio.Client.Core;
using Ralrorio.Client.ViewModel.Base;
using Ralrorio.Client.ViewModel.Model;
using Ralrorio.Base.Util;

namespace Ralrorio.Client.ViewModel
{
    /// <summary>
    /// 当日委托ViewModel
    /// </summary>
    public class CurrDeliveryViewModel : CommonViewModel
    {
        #region Fields

        /// <summary>
        /// 0 selects the detail display; any other value selects the grouped summary.
        /// </summary>
        private int _selectedIndex = 0;

        private ObservableCollection<CurrDeliveryModel> _deliveryCollection;

        private ListCollectionView _deliveryCollectionView;

        /// <summary>
        /// The raw reply rows, kept apart from DeliveryCollection so that switching modes can
        /// rebuild the display from them.
        /// </summary>
        private List<CurrDeliveryModel> _currDeliveryModels;
        #endregion

        #region Commands

        public ICommand ReqQueryDelivery
        {
            get
            {
                // A new RelayCommand is built on each read of the property, and each one sends the
                // query with an empty string argument.
                var command = new RelayCommand(()=> CoreComm.Instance().ReqQueryDelivery(""));
                return command;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// 选择索引
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            // Setting this alone does not redraw the list; OnTypeSelectIndex both stores the mode
            // and rebuilds the display.
            set
            {
                _selectedIndex = value;
            }
        }

        /// <summary>
        /// 当日委托集合
        /// </summary>
        public ObservableCollection<CurrDeliveryModel> DeliveryCollection
        {
            get { return _deliveryCollection; }
            set
            {
                _deliveryCollection = value;
                // Raising the notification lets bindings follow a replaced collection. The
                // constructor also sets DeliveryCollectionView over the collection in place at
                // that time.
                RaisePropertyChanged("DeliveryCollection");
            }
        }

        /// <summary>
        /// 委托集合视图
        /// </summary>
        public ListCollectionView DeliveryCollectionView
        {
            get
            {
                return _deliveryCollectionView;
            }
            set
            {
                _deliveryCollectionView = value;
                RaisePropertyChanged("DeliveryCollectionView");
            }
        }

        /// <summary>
        /// 当日委托，数据
        /// </summary>
        public List<CurrDeliveryModel> CurrDeliveryModels
        {
            get { return _currDeliveryModels; }
            set
            {
                _currDeliveryModels = value;
            }
        }


        #endregion

        #region Constructor
        /// <summary>
        /// 构造
        /// </summary>
        public CurrDeliveryViewModel()
        {
            DeliveryCollection = new ObservableCollection<CurrDeliveryModel>();
            // The view wraps the same instance that OnDetail and OnCollect clear and refill, so it
            // tracks their changes.
            DeliveryCollectionView = new ListCollectionView(DeliveryCollection);
            CurrDeliveryModels = new List<CurrDeliveryModel>();
        }

        #endregion

        #region Operator

        /// <summary>
        /// 当选择明细或是汇总时
        /// </summary>
        /// <param name="index"></param>
        public void OnTypeSelectIndex(int index)
        {
            try
            {
                // The selection is always stored, so a later reply uses it; the view is rebuilt
                // only when data exists and the mode actually changes.
                var changed = SelectedIndex != index;
                SelectedIndex = index;
                if (CurrDeliveryModels != null && CurrDeliveryModels.Count > 0 && changed)
                {
                    if (SelectedIndex == 0)
                    {
                        //展现明细
                        OnDetail();
                    }
                    else
                    {
                        //汇总,并分明细
                        OnCollect();
                    }
                }

            }
            catch (Exception)
            {


            }

        }

        /// <summary>
        /// 展现所有数据
        /// </summary>
        private void OnDetail()
        {
            // The display is emptied first, so it ends up as an exact copy of CurrDeliveryModels
            // in the same order.
            DeliveryCollection.Clear();
            CurrDeliveryModels.ForEach(model=>DeliveryCollection.Add(model));
        }

        /// <summary>
        /// 汇总数据
        /// </summary>
        private void OnCollect()
        {
            try
            {
                // Rows are grouped by stock code, stock name and buy/sell direction. Each numeric
                // string is summed via double.Parse. An empty or non-numeric value throws, which
                // the catch absorbs. Because ToList runs before Clear, a failure leaves the
                // previous display intact. BusinessPrice is the amount-weighted average. For
                // example, amounts 100 and 200 with balances 1000 and 2400 give 3400 / 300 =
                // "11.3333". A zero total amount yields infinity or NaN in double arithmetic
                // rather than an exception. Fields not set here, such as BusinessTime, keep their
                // defaults.
                var collects = CurrDeliveryModels.GroupBy(models =>new {models.StockCode, models.StockName,models.EntrustBs }).Select(models=>new CurrDeliveryModel
                {
                    StockCode = models.Key.StockCode,
                    StockName = models.Key.StockName,
                    EntrustBs = models.Key.EntrustBs,
                    BusinessAmount = models.Sum(model => double.Parse(model.BusinessAmount)).ToString("0.00"),
                    BusinessBalance = models.Sum(model => double.Parse(model.BusinessBalance)).ToString("0.00"),
                    BusinessPrice = (models.Sum(model => double.Parse(model.BusinessBalance))/models.Sum(model=>double.Parse(model.BusinessAmount))).ToString("0.0000"),
                    OccurBalance = models.Sum(model => double.Parse(model.OccurBalance)).ToString("0.00"),
                    Fare = models.Sum(model => double.Parse(model.Fare)).ToString("0.00"),
                    ProfitBalance = models.Sum(model => double.Parse(model.ProfitBalance)).ToString("0.00"),
                    LossBalance = models.Sum(model => double.Parse(model.LossBalance)).ToString("0.00"),
                    ProfitDeductBalance = models.Sum(model => double.Parse(model.ProfitDeductBalance)).ToString("0.00"),
                }).ToList();
                // The display is replaced only after every summary row has been computed.
                DeliveryCollection.Clear();
                collects.ForEach(model=>DeliveryCollection.Add(model));
            }
            catch (Exception)
            {


            }

        }

        #endregion

        #region Service

        /// <summary>
        /// 当日委托，应答
        /// </summary>
        /// <param name="dataset"></param>
        public override void ResQueryDelivery(WfDataSet dataset)
        {
            // A non-zero return code skips the rebuild and leaves both collections as they are.
            if (dataset.ReturnCode == 0)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(delegate
               {
                   // Each successful reply replaces the stored rows instead of appending to them.
                   CurrDeliveryModels.Clear();
                   dataset.Value.ForEach(dictionary =>
                   {
                       // A missing key becomes an empty string. Later parsing in OnCollect fails
                       // on such a value, so the summary mode needs every numeric field present.
                       var model = new CurrDeliveryModel
                       {
                           BusinessName = dictionary.ContainsKey("Business情")?dictionary["Business情"]:"",
                           StockCode = dictionary.ContainsKey("StockCode")?dictionary["StockCode"]:"",
                           StockName = dictionary.ContainsKey("StockName")?dictionary["StockName"]:"",
                           EntrustBs = (dictionary.ContainsKey("EntrustBs") ? dictionary["EntrustBs"] : "").ParseName<EnumEntrustBs>(),
                           BusinessAmount = dictionary.ContainsKey("BusinessAmount") ? dictionary["BusinessAmount"] : "",
                           BusinessPrice = dictionary.ContainsKey("BusinessPrice") ? dictionary["BusinessPrice"] : "", 
                           BusinessBalance = dictionary.ContainsKey("BusinessBalance") ? dictionary["BusinessBalance"] : "",
                           OccurBalance = dictionary.ContainsKey("OccurBalance") ? dictionary["OccurBalance"] : "", 
                           PostAmount = dictionary.ContainsKey("PostAmount") ? dictionary["PostAmount"] : "", 
                           PostBalance = dictionary.ContainsKey("PostBalance") ? dictionary["PostBalance"] : "", 
                           Fare = dictionary.ContainsKey("Fare") ? dictionary["Fare"] : "", 
                           BusinessTime = dictionary.ContainsKey("BusinessTime") ? dictionary["BusinessTime"] : "", 
                           InitDate = dictionary.ContainsKey("InitDate") ? dictionary["InitDate"] : "", 
                           ProfitBalance = dictionary.ContainsKey("ProfitBalance") ? dictionary["ProfitBalance"] : "", 
                           LossBalance = dictionary.ContainsKey("LossBalance") ? dictionary["LossBalance"] : "", 
                           ProfitDeductBalance = dictionary.ContainsKey("ProfitDeductBalance") ? dictionary["ProfitDeductBalance"] : ""
                           
                       };
                       CurrDeliveryModels.Add(model);
                   });

                   //调整为当前显示模式
                   if (SelectedIndex==0)
                   {
                       // Unlike OnTypeSelectIndex, the display is rebuilt here in whatever mode is
                       // current, changed or not.
                       OnDetail();
                   }
                   else
                   {
                       OnCollect();
                   }
               });
            }
            else
            {
                // The error text from the reply is broadcast through the default Messenger for any
                // registered receiver to show.
                Messenger.Default.Send(new NotificationMessage(dataset.ErrorInfo));
            }
        }

        #endregion

    }
}
