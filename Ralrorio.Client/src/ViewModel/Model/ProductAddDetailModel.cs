/*
 * Holds one row of per-item data as plain properties that a view can bind to, and inherits MVVM
 * Light's ViewModelBase. Every setter writes its backing field directly and raises no
 * PropertyChanged, so a value changed after binding reaches the view only if the binding is
 * refreshed some other way. Apart from Index and OperationVisible, every value is kept as a
 * string, including amounts, prices, rates and dates, so any parsing or formatting happens in the
 * code that fills the object.
 */
using System;
using GalaSoft.MvvmLight;
using System.Windows;

namespace Ralrorio.Client.ViewModel.Model
{
    public class ProductAddDetailModel: ViewModelBase
    {
        /// <summary>
        /// Index is the only numeric field and stays 0 until set; nothing in this class keeps it
        /// unique or in sequence.
        /// </summary>
        private int index;

        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        private string id;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        private string offerId;

        public string OfferId
        {
            get { return offerId; }
            set { offerId = value; }
        }

        private string stockCode;

        public string StockCode
        {
            get { return stockCode; }
            set { stockCode = value; }
        }

        private string stockName;

        public string StockName
        {
            get { return stockName; }
            set { stockName = value; }
        }

        private string buyUnit;

        public string BuyUnit
        {
            get { return buyUnit; }
            set { buyUnit = value; }
        }

        private string offerType;

        public string OfferType
        {
            get { return offerType; }
            set { offerType = value; }
        }

        /// <summary>
        /// The amount, balance, fee, rate and price fields hold text exactly as given, and no check
        /// ties them together; setting an amount, for example, leaves the fee unchanged.
        /// </summary>
        private string actualOfferAmount;

        public string ActualOfferAmount
        {
            get { return actualOfferAmount; }
            set { actualOfferAmount = value; }
        }

        private string surplusOfferAmount;

        public string SurplusOfferAmount
        {
            get { return surplusOfferAmount; }
            set { surplusOfferAmount = value; }
        }

        private string preOfferAmount;

        public string PreOfferAmount
        {
            get { return preOfferAmount; }
            set { preOfferAmount = value; }
        }

        private string preOfferBalance;

        public string PreOfferBalance
        {
            get { return preOfferBalance; }
            set { preOfferBalance = value; }
        }

        private string preOfferFee;

        public string PreOfferFee
        {
            get { return preOfferFee; }
            set { preOfferFee = value; }
        }

        private string applyStatus;

        public string ApplyStatus
        {
            get { return applyStatus; }
            set { applyStatus = value; }
        }

        private string stockPrice;

        public string StockPrice
        {
            get { return stockPrice; }
            set { stockPrice = value; }
        }

        private string offerStatus;

        public string OfferStatus
        {
            get { return offerStatus; }
            set { offerStatus = value; }
        }

        private string offerFeeRate;

        public string OfferFeeRate
        {
            get { return offerFeeRate; }
            set { offerFeeRate = value; }
        }

        private string applyDate;

        public string ApplyDate
        {
            get { return applyDate; }
            set { applyDate = value; }
        }

        /// <summary>
        /// OperationText and OperationVisible are set independently, so changing one leaves the
        /// other as it was.
        /// </summary>
        private string operationText;

        public string OperationText
        {
            get { return operationText; }
            set { operationText = value; }
        }

        /// <summary>
        /// An unset Visibility field has the enum's zero value, Visibility.Visible, so a bound
        /// element shows until a caller sets Hidden or Collapsed.
        /// </summary>
        private Visibility operationVisible;

        public Visibility OperationVisible
        {
            get { return operationVisible; }
            set { operationVisible = value; }
        }
    }
}
