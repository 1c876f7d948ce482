/*
 * Represents one row of a position-detail table as bindable text fields, a row number and a
 * visibility flag. The class has only a parameterless constructor, so callers fill it by setting
 * properties one by one. Each setter stores the value and raises PropertyChanged with the
 * property's name as a literal string, which lets bound views refresh. Prices, amounts and times
 * are kept as strings exactly as supplied, so any parsing, rounding or formatting happens outside
 * this class. Setters do not compare old and new values, so assigning the same value still raises
 * a change notification.
 */
using System;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    //持仓明细模型
    public class PositionDetailModel : ViewModelBase
    {
        private int _index;         //行序号
        private String _csDtlId;    //持仓明细标识,无需显示
        private String _stockCode;  //证券代码
        private String _stockName;  //证券名称
        private String _businessPrice;//成交均价
        private String _businessAmount;//成交数量
        private String _beginAmount;//初始持仓数量
        private String _currentAmount;//当前数量
        private String _enableAmount;       //可用数量
        private String _fetchAmount;        //可取数量
        private String _frozenAmount;    //冻结数量
        private String _lastPrice;          //市价
        private String _marketValue;             //市值
        private String _incomeBalance;        //持仓盈亏
        private String _businessDttm;           //成交时间
        private String _businessFlag;    //业务标志
        private Boolean _operationVisible;  //操作是否可见


        /// <summary>
        /// The constructor does nothing, so every string field starts as null until it is assigned.
        /// </summary>
        public PositionDetailModel()
        {

        }

        /// <summary>
        /// Index is the only integer field and defaults to 0 until a caller assigns it, so rows
        /// left unnumbered all show 0.
        /// </summary>
        public int Index
        {
            get { return _index; }
            // The literal passed to RaisePropertyChanged must match the property name. Renaming
            // one without the other stops bound views from seeing updates.
            set { _index = value; RaisePropertyChanged("Index"); }
        }

        public String CsDtlId
        {
            get { return _csDtlId; }
            set { _csDtlId = value; RaisePropertyChanged("CsDtlId"); }
        }

        public String StockCode
        {
            get { return _stockCode; }
            set { _stockCode = value; RaisePropertyChanged("StockCode"); }
        }

        public String StockName
        {
            get { return _stockName; }
            set { _stockName = value; RaisePropertyChanged("StockName"); }
        }

        public String BusinessPrice
        {
            get { return _businessPrice; }
            set { _businessPrice = value; RaisePropertyChanged("BusinessPrice"); }
        }

        public String BusinessAmount
        {
            get { return _businessAmount; }
            set { _businessAmount = value; RaisePropertyChanged("BusinessAmount"); }
        }

        public String BeginAmount
        {
            get { return _beginAmount; }
            set { _beginAmount = value; RaisePropertyChanged("BeginAmount"); }
        }
        public String CurrentAmount
        {
            get { return _currentAmount; }
            set { _currentAmount = value; RaisePropertyChanged("CurrentAmount"); }
        }
        public String EnableAmount
        {
            get { return _enableAmount; }
            set { _enableAmount = value; RaisePropertyChanged("EnableAmount"); }
        }

        public String FetchAmount
        {
            get { return _fetchAmount; }
            set { _fetchAmount = value; RaisePropertyChanged("FetchAmount"); }
        }

        public String FrozenAmount
        {
            get { return _frozenAmount; }
            set { _frozenAmount = value; RaisePropertyChanged("FrozenAmount"); }
        }

        public String LastPrice
        {
            get { return _lastPrice; }
            set { _lastPrice = value; RaisePropertyChanged("LastPrice"); }
        }

        public String MarketValue
        {
            get { return _marketValue; }
            set { _marketValue = value; RaisePropertyChanged("MarketValue"); }
        }

        public String IncomeBalance
        {
            get { return _incomeBalance; }
            set { _incomeBalance = value; RaisePropertyChanged("IncomeBalance"); }
        }

        /// <summary>
        /// The trade time is held as text rather than as a DateTime, so any date comparison or
        /// arithmetic needs parsing first.
        /// </summary>
        public String BusinessDttm
        {
            get { return _businessDttm; }
            set { _businessDttm = value; RaisePropertyChanged("BusinessDttm"); }
        }

        public String BusinessFlag
        {
            get { return _businessFlag; }
            set { _businessFlag = value; RaisePropertyChanged("BusinessFlag"); }
        }

        /// <summary>
        /// OperationVisible defaults to false, so the operation stays hidden for a row until a
        /// caller sets it to true.
        /// </summary>
        public Boolean OperationVisible
        {
            get { return _operationVisible; }
            set { _operationVisible = value; RaisePropertyChanged("OperationVisible"); }
        }
    }
}
