/*
 * Carries a set of summary values for one item as bindable properties on MVVM Light's
 * ViewModelBase. Each setter stores its value directly without raising PropertyChanged, so a view
 * sees values only as they were when it bound or last refreshed. Index is the only int, and every
 * other field is an unparsed string, including totals, the fee rate and the dates.
 */
using System;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    public class ProductAddInfoModel: ViewModelBase
    {
        /// <summary>
        /// Defaults to 0, and the class itself never assigns or orders it.
        /// </summary>
        private int index;

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        private string stockCode;

        public string StockCode
        {
            get { return stockCode; }
            set { stockCode = value; }
        }

        private string stockPrice;

        public string StockPrice
        {
            get { return stockPrice; }
            set { stockPrice = value; }
        }

        /// <summary>
        /// The offer, actual and apply totals each come as separate amount, balance and fee values
        /// that are set one by one. No property is derived from another, so any relation between
        /// them is up to the code that sets them.
        /// </summary>
        private string offerTotalAmount;

        public string OfferTotalAmount
        {
            get { return offerTotalAmount; }
            set { offerTotalAmount = value; }
        }

        private string offerTotalBalance;

        public string OfferTotalBalance
        {
            get { return offerTotalBalance; }
            set { offerTotalBalance = value; }
        }

        private string offerFeeRate;

        public string OfferFeeRate
        {
            get { return offerFeeRate; }
            set { offerFeeRate = value; }
        }

        private string actualTotalAmount;

        public string ActualTotalAmount
        {
            get { return actualTotalAmount; }
            set { actualTotalAmount = value; }
        }

        private string actualTotalBalance;

        public string ActualTotalBalance
        {
            get { return actualTotalBalance; }
            set { actualTotalBalance = value; }
        }

        private string actualTotalFee;

        public string ActualTotalFee
        {
            get { return actualTotalFee; }
            set { actualTotalFee = value; }
        }

        private string offerStatus;

        public string OfferStatus
        {
            get { return offerStatus; }
            set { offerStatus = value; }
        }

        private string applyTotalBalance;

        public string ApplyTotalBalance
        {
            get { return applyTotalBalance; }
            set { applyTotalBalance = value; }
        }

        private string applyTotalAmount;

        public string ApplyTotalAmount
        {
            get { return applyTotalAmount; }
            set { applyTotalAmount = value; }
        }

        private string applyTotalFee;

        public string ApplyTotalFee
        {
            get { return applyTotalFee; }
            set { applyTotalFee = value; }
        }

        /// <summary>
        /// Dates are plain strings, so their format and any order among the register, apply begin,
        /// apply end and market dates are not checked here.
        /// </summary>
        private string registerDate;

        public string RegisterDate
        {
            get { return registerDate; }
            set { registerDate = value; }
        }

        private string applyBeginDate;

        public string ApplyBeginDate
        {
            get { return applyBeginDate; }
            set { applyBeginDate = value; }
        }

        private string applyEndDate;

        public string ApplyEndDate
        {
            get { return applyEndDate; }
            set { applyEndDate = value; }
        }

        private string marketDate;

        public string MarketDate
        {
            get { return marketDate; }
            set { marketDate = value; }
        }
    }
}
