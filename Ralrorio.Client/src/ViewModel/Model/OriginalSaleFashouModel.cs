/*
 * Holds one row of offering data as plain values: an integer row index plus stock identity,
 * offering terms, applied and actual totals and a series of dates, all kept as unparsed strings,
 * so any numeric or date handling falls to whoever fills or reads the object. Although the class
 * derives from ViewModelBase, its setters only store values and raise no property-change
 * notification, so a bound view shows only what was set before it read the properties.
 */
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// Has only the implicit parameterless constructor, so every string field starts as null and
    /// Index as 0 until a caller assigns them.
    /// </summary>
    public class OriginalSaleFashouModel : ViewModelBase
    {
        #region 参数
        /// <summary>
        /// The only non-string value; nothing here assigns it, so numbering rows is up to the code
        /// that builds the list.
        /// </summary>
        private int index;
        private string stockCode;
        private string stockName;
        private string buyUnit;
        /// <summary>
        /// Amounts, price and fee rate are stored as text exactly as given; no parsing or
        /// validation happens here, so an empty or malformed value is kept as is.
        /// </summary>
        private string ipoAmount;
        private string ipoPrice;
        private string ipoFeeRate;
        /// <summary>
        /// The apply totals and the actual totals below are stored independently; nothing here
        /// derives one from the other or checks that they agree.
        /// </summary>
        private string applyTotalAmount;
        private string applyTotalBalance;
        private string applyTotalFee;
        private string actualTotalAmount;
        private string actualTotalBalance;
        private string actualTotalFee;
        /// <summary>
        /// Dates are plain strings with no format enforced and no check that they fall in order.
        /// </summary>
        private string applyBeginDate;
        private string applyEndDate;
        private string applyAuditDate;
        private string payConfirmDate;
        private string transferDate;

        /// <summary>
        /// Like every property here, a plain get/set pair over its field with no change
        /// notification.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }
        public string StockCode
        {
            get
            {
                return stockCode;
            }
            set
            {
                stockCode = value;
            }
        }
        public string StockName
        {
            get
            {
                return stockName;
            }
            set
            {
                stockName = value;
            }
        }
        public string BuyUnit
        {
            get
            {
                return buyUnit;
            }
            set
            {
                buyUnit = value;
            }
        }
        public string IpoAmount
        {
            get
            {
                return ipoAmount;
            }
            set
            {
                ipoAmount = value;
            }
        }
        public string IpoPrice
        {
            get
            {
                return ipoPrice;
            }
            set
            {
                ipoPrice = value;
            }
        }
        public string IpoFeeRate
        {
            get
            {
                return ipoFeeRate;
            }
            set
            {
                ipoFeeRate = value;
            }
        }
        /// <summary>
        /// Totals are strings too, so summing or comparing them needs parsing by the caller.
        /// </summary>
        public string ApplyTotalAmount
        {
            get
            {
                return applyTotalAmount;
            }
            set
            {
                applyTotalAmount = value;
            }
        }
        public string ApplyTotalBalance
        {
            get
            {
                return applyTotalBalance;
            }
            set
            {
                applyTotalBalance = value;
            }
        }
        public string ApplyTotalFee
        {
            get
            {
                return applyTotalFee;
            }
            set
            {
                applyTotalFee = value;
            }
        }
        public string ActualTotalAmount
        {
            get
            {
                return actualTotalAmount;
            }
            set
            {
                actualTotalAmount = value;
            }
        }
        public string ActualTotalBalance
        {
            get
            {
                return actualTotalBalance;
            }
            set
            {
                actualTotalBalance = value;
            }
        }
        public string ActualTotalFee
        {
            get
            {
                return actualTotalFee;
            }
            set
            {
                actualTotalFee = value;
            }
        }
        public string ApplyBeginDate
        {
            get
            {
                return applyBeginDate;
            }
            set
            {
                applyBeginDate = value;
            }
        }
        public string ApplyEndDate
        {
            get
            {
                return applyEndDate;
            }
            set
            {
                applyEndDate = value;
            }
        }
        public string ApplyAuditDate
        {
            get
            {
                return applyAuditDate;
            }
            set
            {
                applyAuditDate = value;
            }
        }
        public string PayConfirmDate
        {
            get
            {
                return payConfirmDate;
            }
            set
            {
                payConfirmDate = value;
            }
        }
        public string TransferDate
        {
            get
            {
                return transferDate;
            }
            set
            {
                transferDate = value;
            }
        }
        #endregion
    }
}
