/*
 * Holds one new-share subscription entry for a data-bound view, and derives from ObservableObject
 * rather than ViewModelBase. Every property pairs a private string or int field with a setter that
 * stores the value and raises PropertyChanged under the property's name, so changes after binding
 * reach the view. Amounts, limits, prices, rates and dates are all raw strings. No setter parses,
 * compares or derives one value from another, so limits such as MinSubscribeNum and
 * MaxSubscribeNum are not checked against each other here.
 */
using GalaSoft.MvvmLight;
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 新股代购查询
    /// </summary>
    public class SubscribeGoodQuery : ObservableObject
    {
        private string _allocateDate;
        private string _available;

        private string _lotteryUnit;

        private string _lssuePrice;
        private string _marketDate;
        private string _maxSubscribeNum;

        private string _minSubscribeNum;//档位额度

        private string _moneyAvailable;

        private string _numIncrement;

        private string _stockCode;
        private string _stockName;

        //申购日期
        private string _subscribDate;

        private string _subscribEndDate;

        private string _totalShares;
        private string _userMaxSubscribeNum;

        private string _yaoHaoDate;//摇号日期

        /// <summary>
        /// Starts at 0 until a caller assigns a row number.
        /// </summary>
        private int _index;

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
                // The name string must match the property name exactly, or bindings on Index stay
                // stale; each setter below follows the same rule.
                RaisePropertyChanged("Index");
            }
        }

        public string StockCode
        {
            get
            {
                return _stockCode;
            }
            set
            {
                _stockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }

        public string StockName
        {
            get
            {
                return _stockName;
            }
            set
            {
                _stockName = value;
                RaisePropertyChanged("StockName");
            }
        }

        public string MinSubscribeNum
        {
            get
            {
                return _minSubscribeNum;
            }
            set
            {
                _minSubscribeNum = value;
                RaisePropertyChanged("MinSubscribeNum");
            }
        }

        public string MaxSubscribeNum
        {
            get
            {
                return _maxSubscribeNum;
            }
            set
            {
                _maxSubscribeNum = value;
                RaisePropertyChanged("MaxSubscribeNum");
            }
        }

        /// <summary>
        /// UserMaxSubscribeNum is a separate field from MaxSubscribeNum; setting either leaves the
        /// other unchanged, so any per-user cap must be filled in by the caller.
        /// </summary>
        public string UserMaxSubscribeNum
        {
            get
            {
                return _userMaxSubscribeNum;
            }
            set
            {
                _userMaxSubscribeNum = value;
                RaisePropertyChanged("UserMaxSubscribeNum");
            }
        }

        public string TotalShares
        {
            get
            {
                return _totalShares;
            }
            set
            {
                _totalShares = value;
                RaisePropertyChanged("TotalShares");
            }
        }

        //申购费率(1位整数4位小数)
        private string _subscribeFeeRate;

        /// <summary>
        /// The rate is stored as text exactly as received, and the format in the field comment is
        /// not enforced, so a value such as "0.0015" or one with more decimals is kept unchanged.
        /// </summary>
        public string SubscribeFeeRate
        {
            get
            {
                return _subscribeFeeRate;
            }
            set
            {
                _subscribeFeeRate = value;
                RaisePropertyChanged("SubscribeFeeRate");
            }
        }

        /// <summary>
        /// Stores the subscription date text; SubscribEndDate is a separate field, and no order
        /// between the two is checked.
        /// </summary>
        public string SubscribDate
        {
            get
            {
                return _subscribDate;
            }
            set
            {
                _subscribDate = value;
                RaisePropertyChanged("SubscribDate");
            }
        }

        public string SubscribEndDate
        {
            get
            {
                return _subscribEndDate;
            }
            set
            {
                _subscribEndDate = value;
                RaisePropertyChanged("SubscribEndDate");
            }
        }

        /// <summary>
        /// YaoHaoDate, AllocateDate and MarketDate are independent strings, and no setter checks
        /// their order.
        /// </summary>
        public string YaoHaoDate
        {
            get
            {
                return _yaoHaoDate;
            }
            set
            {
                _yaoHaoDate = value;
                RaisePropertyChanged("YaoHaoDate");
            }
        }

        public string AllocateDate
        {
            get
            {
                return _allocateDate;
            }
            set
            {
                _allocateDate = value;
                RaisePropertyChanged("AllocateDate");
            }
        }

        public string LotteryUnit
        {
            get
            {
                return _lotteryUnit;
            }
            set
            {
                _lotteryUnit = value;
                RaisePropertyChanged("LotteryUnit");
            }
        }

        public string MarketDate
        {
            get
            {
                return _marketDate;
            }
            set
            {
                _marketDate = value;
                RaisePropertyChanged("MarketDate");
            }
        }

        /// <summary>
        /// MarketPrice reads and writes the _lssuePrice field, so the field name and the property
        /// name differ. The notification uses the property name "MarketPrice", which is what
        /// bindings listen for, so renaming the property means updating that string too.
        /// </summary>
        public string MarketPrice
        {
            get
            {
                return _lssuePrice;
            }
            set
            {
                _lssuePrice = value;
                RaisePropertyChanged("MarketPrice");
            }
        }

        /// <summary>
        /// MoneyAvailable and Available are separate fields; setting one does not update the other.
        /// </summary>
        public string MoneyAvailable
        {
            get
            {
                return _moneyAvailable;
            }
            set
            {
                _moneyAvailable = value;
                RaisePropertyChanged("MoneyAvailable");
            }
        }

        public string Available
        {
            get
            {
                return _available;
            }
            set
            {
                _available = value;
                RaisePropertyChanged("Available");
            }
        }

        /// <summary>
        /// NumIncrement is a string like the other quantities, so a caller must parse it before
        /// stepping a quantity by it.
        /// </summary>
        public string NumIncrement
        {
            get
            {
                return _numIncrement;
            }
            set
            {
                _numIncrement = value;
                RaisePropertyChanged("NumIncrement");
            }
        }
    }
}
