/*
 * Holds one row of subscription distribution results as plain properties: stock code and name,
 * start and end numbers, count and date. It derives from the MvvmLight ViewModelBase, but none of
 * its setters raises a change notification. A bound view therefore shows only the values present
 * when it first reads them, so rows should be fully filled before they are added to a bound
 * collection.
 */
using GalaSoft.MvvmLight;
using System;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// U市债券申购历史查詢中签分配查询模型
    /// </summary>
    public class HisSubscribeDistributionModel : ViewModelBase
    {
        /// <summary>
        /// Index stays 0 until a caller sets it; nothing here assigns row numbers.
        /// </summary>
        private int _index;
        private string _stockCode;
        private string _stockName;
        private string _distributioinStartNum;
        private string _distributionEndNum;
        private string _distributionCount;
        private string _distributionDate;

        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
        public string StockCode
        {
            get
            {
                return _stockCode;
            }
            set
            {
                _stockCode = value;
            }
        }
        public string StockName
        {
            get
            {
                return _stockName;
            }
            set
            {
                _stockName = value;
            }
        }

        public string DistributionStartNum
        {
            get
            {
                return _distributioinStartNum;
            }
            set
            {
                // The start number, end number and count are independent strings. The model does
                // not check that start precedes end or that the count matches the range they span.
                _distributioinStartNum = value;
            }
        }
        public string DistributionEndNum
        {
            get
            {
                return _distributionEndNum;
            }
            set
            {
                _distributionEndNum = value;
            }
        }
        public string DistributionCount
        {
            get
            {
                return _distributionCount;
            }
            set
            {
                _distributionCount = value;
            }
        }
        public string DistributionDate
        {
            get
            {
                return _distributionDate;
            }
            set
            {
                _distributionDate = value;
            }
        }
    }
}
