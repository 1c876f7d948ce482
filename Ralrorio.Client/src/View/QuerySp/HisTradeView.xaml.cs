/*
 * Holds one row of a historical trade query for data binding, with every field kept as a string.
 */
using System;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.View.QuerySp
{
    class HisTradeModel : ViewModelBase {
        private string _businessBalance;
        public string Index { get; set; }
        public string StockCode { get; set; }
        public string StockName { get; set; }
        public string EntrustBs { get; set; }
        public string BusinessAmount { get; set; }
        public string BusinessPrice { get; set; }
        /// <summary>
        /// Only this property raises PropertyChanged, so it is the one field whose later changes
        /// reach bound controls.
        /// </summary>
        public string BusinessBalance
        {
            get => _businessBalance;
            set
            {
                _businessBalance = value;
                RaisePropertyChanged("BusinessBalance");
            }
        }
        public string OccurBalance { get; set; }
        public string BusinessTime { get; set; }
        public string InitDate { get; set; }
    }
}
