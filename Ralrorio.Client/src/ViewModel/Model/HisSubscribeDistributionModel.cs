/*
 * Holds one row of a subscription-history allocation-number query: the security, the start and end
 * of the allocated number range, the count of numbers, and the date. Although it derives from
 * ViewModelBase, none of its setters raise PropertyChanged. A bound view therefore shows only the
 * values present when it reads the row, so every property should be set before the row reaches the
 * view. All values except Index are kept as the strings supplied.
 */
using System;
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 认购历史-配号查询
    /// </summary>
    public class HisSubscribeDistributionModel : ViewModelBase
    {
        /// <summary>
        /// 序号
        /// </summary>
        private int _index;
        /// <summary>
        /// Defaults to 0 when never assigned, and changing it later does not notify the view.
        /// </summary>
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

        /// <summary>
        /// 证券代码
        /// </summary>
        private string _stockCode;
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

        /// <summary>
        /// 证券名称
        /// </summary>
        private string _stockName;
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

        /// <summary>
        /// 配号开始号
        /// </summary>
        private string _distributionStartNum;
        /// <summary>
        /// The start and end are separate strings. Nothing here checks that the start precedes the
        /// end or that DistributionCount matches the span between them.
        /// </summary>
        public string DistributionStartNum
        {
            get
            {
                return _distributionStartNum;
            }
            set
            {
                _distributionStartNum = value;
            }
        }

        /// <summary>
        /// 配号结束号
        /// </summary>
        private string _distributionEndNum;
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

        /// <summary>
        /// 配号数量
        /// </summary>
        private string _distributionCount;
        /// <summary>
        /// Kept as text rather than a number, so nothing here sums or compares counts across rows.
        /// </summary>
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

        /// <summary>
        /// 配号日期
        /// </summary>
        private string _distributionDate;
        /// <summary>
        /// Stored as text, so its format is whatever the supplier passes in; no date parsing or
        /// validation happens here.
        /// </summary>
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
