/*
 * Holds one record of stock business data as plain strings for data binding through MvvmLight's
 * ViewModelBase: stock code and name, amounts, prices, balances, fare, times, dates and profit or
 * loss figures. Nothing is parsed, validated or computed, so each value is shown exactly as
 * assigned, and each field stays null until it is set. Only BusinessBalance and Fare raise
 * PropertyChanged. Every other setter just stores its value, so a view that has already read one
 * of those properties is not told when it changes.
 */
using GalaSoft.MvvmLight;
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    public class CurrDeliveryModel:ViewModelBase
    {
        /// <summary>
        /// Index is kept as text here, so any numbering has to be formatted by whoever fills the
        /// record.
        /// </summary>
        private string _index;
        public string Index
        {
            get { return _index; }
            set { _index = value; }
        }
        private string _businessName;
        public string BusinessName
        {
            get { return _businessName; }
            set { _businessName = value; }
        }
        private string _stockCode;
        public string StockCode
        {
            get { return _stockCode; }
            set { _stockCode = value; }
        }
        private string _stockName;
        public string StockName
        {
            get { return _stockName; }
            set { _stockName = value; }
        }
        private string _entrustBs;
        public string EntrustBs
        {
            get { return _entrustBs; }
            set { _entrustBs = value; }
        }
        private string _businessAmount;
        public string BusinessAmount
        {
            get { return _businessAmount; }
            set { _businessAmount = value; }
        }
        private string _businessPrice;
        public string BusinessPrice
        {
            get { return _businessPrice; }
            set { _businessPrice = value; }
        }
        /// <summary>
        /// The setter notifies "BusinessBalance", so a binding on BusinessBalance is refreshed when
        /// the value changes.
        /// </summary>
        private string _businessBalance;
        public string BusinessBalance
        {
            get { return _businessBalance; }
            // The field is written before the event is raised, so handlers read the new value. The
            // event fires on every assignment, even when the value is unchanged. The literal must
            // match the property name, or bindings stop refreshing without any error.
            set { _businessBalance = value;this.RaisePropertyChanged("BusinessBalance"); }
        }
        private string _occurBalance;
        public string OccurBalance
        {
            get { return _occurBalance; }
            set { _occurBalance = value; }
        }
        private string _postAmount;
        public string PostAmount
        {
            get { return _postAmount; }
            set { _postAmount = value; }
        }
        private string _postBalance;
        public string PostBalance
        {
            get { return _postBalance; }
            set { _postBalance = value; }
        }
        /// <summary>
        /// Fare behaves the same way: assigning it raises "Fare", so a binding on Fare
        /// is refreshed when the value changes.
        /// </summary>
        private string _fare;
        public string Fare
        {
            get { return _fare; }
            set { _fare = value; this.RaisePropertyChanged("Fare"); }
        }
        private string _businessTime;
        public string BusinessTime
        {
            get { return _businessTime; }
            set { _businessTime = value; }
        }
        private string _initDate;
        public string InitDate
        {
            get { return _initDate; }
            set { _initDate = value; }
        }
        /// <summary>
        /// ProfitBalance, LossBalance and ProfitDeductBalance are independent strings, and none is
        /// derived from the others here. They stay consistent only if the caller sets them
        /// together.
        /// </summary>
        private string _profitBalance;
        public string ProfitBalance
        {
            get { return _profitBalance; }
            set { _profitBalance = value; }
        }
        private string _lossBalance;
        public string LossBalance
        {
            get { return _lossBalance; }
            set { _lossBalance = value; }
        }
        private string _profitDeductBalance;
        /// <summary>
        /// 折抵后金额
        /// </summary>
        public string ProfitDeductBalance
        {
            get { return _profitDeductBalance; }
            set { _profitDeductBalance = value; }
        }
    }
}
