/*
 * Holds one row of a same-day delivery record as display text. Every value, including prices,
 * amounts and balances, is kept as a string with no parsing or validation. Of all its properties,
 * only BusinessBalance and Fare raise PropertyChanged through ViewModelBase. A bound view
 * therefore refreshes after a later assignment only for those two; the rest are plain
 * auto-properties that a view reads once when it binds.
 */
using GalaSoft.MvvmLight;
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 当日交割（TC）
    /// </summary>
    public class CurrDeliveryModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields for the only two notifying properties; both start null until assigned.
        /// </summary>
        private string _businessBalance;
        private string _fare;

        public string Index { get; set; }

        public string BusinessName { get; set; }

        public string StockCode { get; set; }

        public string StockName { get; set; }

        public string EntrustBs { get; set; }

        public string BusinessAmount { get; set; }

        public string BusinessPrice { get; set; }

        public string BusinessBalance
        {
            get
            {
                return _businessBalance;
            }
            set
            {
                _businessBalance = value;
                this.RaisePropertyChanged("BusinessBalance");
            }
        }

        public string OccurBalance { get; set; }

        public string PostAmount { get; set; }

        public string PostBalance { get; set; }

        public string Fare
        {
            get
            {
                return _fare;
            }
            set
            {
                _fare = value;
                this.RaisePropertyChanged("Fare");
            }
        }

        public string BusinessTime { get; set; }

        public string InitDate { get; set; }

        public string ProfitBalance { get; set; }

        public string LossBalance { get; set; }

        public string ProfitDeductBalance { get; set; }
    }
}
