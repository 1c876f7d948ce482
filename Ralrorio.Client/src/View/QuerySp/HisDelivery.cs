/*
 * Holds one row of record fields as display strings for data binding. Through MvvmLight's
 * ViewModelBase, only BusinessBalance and Fare notify bound views when reassigned; the other
 * auto-properties are shown only as read when bound.
 */
using System;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.View.QuerySp
{
    class HisDelivery : ViewModelBase
    {
        public string Index { get; set; }
        public string BusinessName { get; set; }
        public string StockCode { get; set; }
        public string StockName { get; set; }
        public string EntrustBs { get; set; }
        public string BusinessAmount { get; set; }
        public string BusinessPrice { get; set; }
        private string _businessBalance;
        /// <summary>
        /// The setter raises PropertyChanged with a literal name, so renaming this property also
        /// requires changing that string.
        /// </summary>
        public string BusinessBalance
        {
            get { return _businessBalance; }
            set { _businessBalance = value; RaisePropertyChanged("BusinessBalance"); }
        }
        public string OccurBalance { get; set; }
        public string PostAmount { get; set; }
        public string PostBalance { get; set; }
        private string _fare;
        /// <summary>
        /// Notifies like BusinessBalance, even when the same value is reassigned.
        /// </summary>
        public string Fare
        {
            get { return _fare; }
            set { _fare = value; RaisePropertyChanged("Fare"); }
        }
        public string BusinessTime { get; set; }
        public string InitDate { get; set; }
        public string ProfitBalance { get; set; }//平仓盈亏
        public string LossBalance { get; set; }//平仓亏损
        public string ProfitDeductBalance { get; set; }//平仓盈亏扣除

    }
}
