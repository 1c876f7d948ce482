/*
 * Holds one row of query results as properties for data binding. Each property has its own backing
 * field, and each setter stores the value and then raises PropertyChanged with the property's name
 * through the ViewModelBase base class. Nothing here parses or checks values: amounts, prices and
 * dates stay as the strings they were set to. There is no constructor, so a new instance has null
 * strings, Index 0 and OperationVisible false until they are set.
 */
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    public class RationQueryModel : ViewModelBase
    {
        /// <summary>
        /// In this class the backing fields are written only by their property setters, so every
        /// change goes out as a notification. Assigning a field directly elsewhere in the class
        /// would change the value without telling bound views.
        /// </summary>
        private string _buyUnit;
        private string _clientId;
        private string _daysType;
        private string _dealAmount;
        private string _frozenDays;
        private int _index;
        private string _initDate;
        private string _joinSerialNo;
        private bool _operationVisible;
        private string _remainAmount;
        private string _stockCode;
        private string _stockName;
        private string _tgtslAmount;
        private string _tgtslDttm;
        private string _tgtslEndDate;
        private string _tgtslNo;
        private string _tgtslPrice;
        private string _tgtslSource;
        private string _tgtslStatus;

        /// <summary>
        /// Index is the only int here. It is stored as given, with no check on its range or on
        /// whether it is unique across rows.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set
            {
                // The value is stored before RaisePropertyChanged, so a listener that reads Index
                // inside its handler sees the new value. The event fires even when the value has
                // not changed, so setting the same value twice notifies twice.
                _index = value;
                // The name is a string literal. If the property is renamed and this string is not,
                // bindings on the new name stop receiving updates.
                RaisePropertyChanged("Index");
            }
        }

        public string TgtslNo
        {
            get { return _tgtslNo; }
            set
            {
                _tgtslNo = value;
                RaisePropertyChanged("TgtslNo");
            }
        }

        public string InitDate
        {
            get { return _initDate; }
            set
            {
                _initDate = value;
                RaisePropertyChanged("InitDate");
            }
        }

        public string StockCode
        {
            get { return _stockCode; }
            set
            {
                _stockCode = value;
                RaisePropertyChanged("StockCode");
            }
        }

        public string StockName
        {
            get { return _stockName; }
            set
            {
                _stockName = value;
                RaisePropertyChanged("StockName");
            }
        }

        public string ClientId
        {
            get { return _clientId; }
            set
            {
                _clientId = value;
                RaisePropertyChanged("ClientId");
            }
        }

        public string BuyUnit
        {
            get { return _buyUnit; }
            set
            {
                _buyUnit = value;
                RaisePropertyChanged("BuyUnit");
            }
        }

        public string TgtslAmount
        {
            get { return _tgtslAmount; }
            set
            {
                _tgtslAmount = value;
                RaisePropertyChanged("TgtslAmount");
            }
        }

        public string DealAmount
        {
            get { return _dealAmount; }
            set
            {
                _dealAmount = value;
                RaisePropertyChanged("DealAmount");
            }
        }

        /// <summary>
        /// This and the other price, amount and date properties keep the text exactly as assigned.
        /// Formatting and validity depend entirely on the caller.
        /// </summary>
        public string TgtslPrice
        {
            get { return _tgtslPrice; }
            set
            {
                _tgtslPrice = value;
                RaisePropertyChanged("TgtslPrice");
            }
        }

        public string RemainAmount
        {
            get { return _remainAmount; }
            set
            {
                _remainAmount = value;
                RaisePropertyChanged("RemainAmount");
            }
        }

        public string TgtslDttm
        {
            get { return _tgtslDttm; }
            set
            {
                _tgtslDttm = value;
                RaisePropertyChanged("TgtslDttm");
            }
        }

        public string TgtslSource
        {
            get { return _tgtslSource; }
            set
            {
                _tgtslSource = value;
                RaisePropertyChanged("TgtslSource");
            }
        }

        public string JoinSerialNo
        {
            get { return _joinSerialNo; }
            set
            {
                _joinSerialNo = value;
                RaisePropertyChanged("JoinSerialNo");
            }
        }

        /// <summary>
        /// TgtslStatus is stored as given. Nothing in this class turns it into display text.
        /// </summary>
        public string TgtslStatus
        {
            get { return _tgtslStatus; }
            set
            {
                _tgtslStatus = value;
                RaisePropertyChanged("TgtslStatus");
            }
        }

        public string FrozenDays
        {
            get { return _frozenDays; }
            set
            {
                _frozenDays = value;
                RaisePropertyChanged("FrozenDays");
            }
        }

        public string DaysType
        {
            get { return _daysType; }
            set
            {
                _daysType = value;
                RaisePropertyChanged("DaysType");
            }
        }

        public string TgtslEndDate
        {
            get { return _tgtslEndDate; }
            set
            {
                _tgtslEndDate = value;
                RaisePropertyChanged("TgtslEndDate");
            }
        }

        /// <summary>
        /// OperationVisible is a bool rather than text, so it starts as false until something sets
        /// it to true.
        /// </summary>
        public bool OperationVisible
        {
            get { return _operationVisible; }
            set
            {
                _operationVisible = value;
                RaisePropertyChanged("OperationVisible");
            }
        }
    }
}
