/*
 * Holds one row of a ration query result as bindable state for the UI, deriving from MvvmLight's
 * ViewModelBase. Each property keeps a private backing field, and its setter stores the value
 * first and then raises PropertyChanged with the property's name, so a bound view reads it again.
 * Apart from the integer Index and the boolean OperationVisible, every value is held as text,
 * including dates, quantities and prices. Nothing here parses, checks or relates those values.
 */
using GalaSoft.MvvmLight;
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// No setter compares the new value with the old one, so every assignment fires a notification,
    /// even when the same value is assigned again. Until a caller sets them, the strings are null,
    /// Index is 0 and OperationVisible is false.
    /// </summary>
    public class RationQueryModel : ViewModelBase
    {
        /// <summary>
        /// _index and the backing fields for TgtslDttm, TgtslSource and TgtslStatus are declared
        /// together here, while each other backing field sits just above its own property.
        /// </summary>
        private int _index;
        private string _tgtslDttm;
        private string _tgtslSource;
        private string _tgtslStatus;

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get
            {
                return this._index;
            }
            set
            {
                this._index = value;
                // The string passed here must match the property name exactly, because a bound
                // view listens for that name; renaming the property without changing the string
                // leaves the view showing the old value.
                this.RaisePropertyChanged("Index");
            }
        }
        private string _tgtslNo;

        /// <summary>
        /// 提取编号
        /// </summary>
        public string TgtslNo
        {
            get
            {
                return this._tgtslNo;
            }
            set
            {
                this._tgtslNo = value;
                // The event is raised after the field is written, so a handler that reads TgtslNo
                // during the notification already sees the new value.
                this.RaisePropertyChanged("TgtslNo");
            }
        }
        private string _initDate;

        /// <summary>
        /// 订单日期
        /// </summary>
        public string InitDate
        {
            get
            {
                return this._initDate;
            }
            set
            {
                this._initDate = value;
                this.RaisePropertyChanged("InitDate");
            }
        }
        private string _stockCode;

        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode
        {
            get
            {
                return this._stockCode;
            }
            set
            {
                this._stockCode = value;
                this.RaisePropertyChanged("StockCode");
            }
        }
        private string _stockName;

        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName
        {
            get
            {
                return this._stockName;
            }
            set
            {
                this._stockName = value;
                this.RaisePropertyChanged("StockName");
            }
        }
        private string _clientId;

        /// <summary>
        /// 资金账户
        /// </summary>
        public string ClientId
        {
            get
            {
                return this._clientId;
            }
            set
            {
                this._clientId = value;
                this.RaisePropertyChanged("ClientId");
            }
        }
        private string _buyUnit;

        /// <summary>
        /// 配股上限
        /// </summary>
        public string BuyUnit
        {
            get
            {
                return this._buyUnit;
            }
            set
            {
                // BuyUnit is stored as given, and nothing compares it with TgtslAmount, so a row
                // may hold an amount larger than this value.
                this._buyUnit = value;
                this.RaisePropertyChanged("BuyUnit");
            }
        }
        private string _tgtslAmount;

        /// <summary>
        /// 提配数量
        /// </summary>
        public string TgtslAmount
        {
            get
            {
                return this._tgtslAmount;
            }
            set
            {
                this._tgtslAmount = value;
                this.RaisePropertyChanged("TgtslAmount");
            }
        }
        private string _dealAmount;

        /// <summary>
        /// 成交数量
        /// </summary>
        public string DealAmount
        {
            get
            {
                return this._dealAmount;
            }
            set
            {
                // Setting DealAmount leaves RemainAmount untouched. For example, assigning "300"
                // here keeps RemainAmount at whatever it was, so the code that fills the row has
                // to set each quantity itself.
                this._dealAmount = value;
                this.RaisePropertyChanged("DealAmount");
            }
        }
        private string _tgtslPrice;

        /// <summary>
        /// 提配价格
        /// </summary>
        public string TgtslPrice
        {
            get
            {
                return this._tgtslPrice;
            }
            set
            {
                // The price is held as a string, so its format (decimal places, separators) is
                // whatever the caller assigned. A null value is accepted and stored as is.
                this._tgtslPrice = value;
                this.RaisePropertyChanged("TgtslPrice");
            }
        }
        private string _remainAmount;

        /// <summary>
        /// 剩余数量
        /// </summary>
        public string RemainAmount
        {
            get
            {
                return this._remainAmount;
            }
            set
            {
                this._remainAmount = value;
                this.RaisePropertyChanged("RemainAmount");
            }
        }

        /// <summary>
        /// 发生时间
        /// </summary>
        public string TgtslDttm
        {
            get
            {
                return this._tgtslDttm;
            }
            set
            {
                // TgtslDttm, InitDate and TgtslEndDate all keep the caller's text unchanged. Any
                // ordering done on them as strings follows character order, not calendar order,
                // unless every value uses the same fixed-width format.
                this._tgtslDttm = value;
                this.RaisePropertyChanged("TgtslDttm");
            }
        }

        /// <summary>
        /// 配股来源
        /// </summary>
        public string TgtslSource
        {
            get
            {
                return this._tgtslSource;
            }
            set
            {
                this._tgtslSource = value;
                this.RaisePropertyChanged("TgtslSource");
            }
        }
        private string _joinSerialNo;

        /// <summary>
        /// 流水号
        /// </summary>
        public string JoinSerialNo
        {
            get
            {
                return this._joinSerialNo;
            }
            set
            {
                this._joinSerialNo = value;
                this.RaisePropertyChanged("JoinSerialNo");
            }
        }

        /// <summary>
        /// 提配状态
        /// </summary>
        public string TgtslStatus
        {
            get
            {
                return this._tgtslStatus;
            }
            set
            {
                this._tgtslStatus = value;
                this.RaisePropertyChanged("TgtslStatus");
            }
        }
        private string _frozenDays;

        /// <summary>
        /// 冻结天数
        /// </summary>
        public string FrozenDays
        {
            get
            {
                return this._frozenDays;
            }
            set
            {
                this._frozenDays = value;
                this.RaisePropertyChanged("FrozenDays");
            }
        }
        private string _daysType;

        /// <summary>
        /// 天数类型
        /// </summary>
        public string DaysType
        {
            get
            {
                return this._daysType;
            }
            set
            {
                // FrozenDays and DaysType are two separate strings. Nothing here combines them
                // into a date, and TgtslEndDate is not derived from them.
                this._daysType = value;
                this.RaisePropertyChanged("DaysType");
            }
        }
        private string _tgtslEndDate;

        /// <summary>
        /// 提配截止日期
        /// </summary>
        public string TgtslEndDate
        {
            get
            {
                return this._tgtslEndDate;
            }
            set
            {
                this._tgtslEndDate = value;
                this.RaisePropertyChanged("TgtslEndDate");
            }
        }
        private bool _operationVisible;

        /// <summary>
        /// 是否可以进行操作
        /// </summary>
        public bool OperationVisible
        {
            get
            {
                return this._operationVisible;
            }
            set
            {
                // This is the only flag on the row. It starts false on a new instance and changes
                // only when a caller assigns it, which notifies any binding on it.
                this._operationVisible = value;
                this.RaisePropertyChanged("OperationVisible");
            }
        }
    }
}
