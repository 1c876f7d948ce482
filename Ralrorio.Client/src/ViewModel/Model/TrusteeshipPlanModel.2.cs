/*
 * Holds one trusteeship plan as plain properties: an int position and thirteen strings covering
 * the security, plan identity, amounts, fees, offer ratios and effective dates. As in the
 * application model, the class derives from ViewModelBase, but its setters only store values and
 * raise no change notification, so bound views see only the values present when binding occurs. No
 * field is parsed, validated or derived from another.
 */
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    public class TrusteeshipPlanModel : ViewModelBase
    {
        #region 托管方案属性

        private int _index;
        /// <summary>
        /// 序列号
        /// </summary>
        public int Index
        {
            get { return _index; }
            // Index is only stored; nothing here keeps it unique or in sequence across rows.
            set { _index = value; }
        }

        private string _stockCode;
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode
        {
            get { return _stockCode; }
            set { _stockCode = value; }
        }

        private string _stockName;
        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName
        {
            get { return _stockName; }
            set { _stockName = value; }
        }

        private string _planName;
        /// <summary>
        /// 方案名称
        /// </summary>
        public string PlanName
        {
            get { return _planName; }
            set { _planName = value; }
        }

        private string _planNum;
        /// <summary>
        /// 方案编号
        /// </summary>
        public string PlanNum
        {
            get { return _planNum; }
            // PlanNum is text, so leading zeros or non-digit characters survive exactly as
            // assigned.
            set { _planNum = value; }
        }

        private string _trustAmount;
        /// <summary>
        /// 托管数量
        /// </summary>
        public string TrustAmount
        {
            get { return _trustAmount; }
            set { _trustAmount = value; }
        }

        private string _whName;
        /// <summary>
        /// 券商库
        /// </summary>
        public string WhName
        {
            get { return _whName; }
            set { _whName = value; }
        }

        private string _unitTrustFee;
        /// <summary>
        /// 托管费/单位托管量/年
        /// </summary>
        public string UnitTrustFee
        {
            get { return _unitTrustFee; }
            // Unit fees are kept as strings, so working out a total from UnitTrustFee and
            // TrustAmount requires parsing both first; this class performs no such calculation.
            set { _unitTrustFee = value; }
        }

        private string _unitHangFee;
        /// <summary>
        /// 成本费/单位托管量
        /// </summary>
        public string UnitHangFee
        {
            get { return _unitHangFee; }
            set { _unitHangFee = value; }
        }

        private string _hangGuidePrice;
        /// <summary>
        /// 参考成本价
        /// </summary>
        public string HangGuidePrice
        {
            get { return _hangGuidePrice; }
            set { _hangGuidePrice = value; }
        }

        private string _onlineOfferRatio;
        /// <summary>
        /// 线上发行时配售比
        /// </summary>
        public string OnlineOfferRatio
        {
            get { return _onlineOfferRatio; }
            // The two offer ratios are independent text values; nothing links them or checks their
            // range.
            set { _onlineOfferRatio = value; }
        }

        private string _ipoOfferRatio;
        /// <summary>
        /// 线下发行时配售比
        /// </summary>
        public string IpoOfferRatio
        {
            get { return _ipoOfferRatio; }
            set { _ipoOfferRatio = value; }
        }

        private string _beginDate;
        /// <summary>
        /// 生效日期
        /// </summary>
        public string BeginDate
        {
            get { return _beginDate; }
            // BeginDate and EndDate are never compared, so an end date earlier than the begin date
            // is accepted.
            set { _beginDate = value; }
        }

        private string _endDate;
        /// <summary>
        /// 终止日期
        /// </summary>
        public string EndDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }
        #endregion

    }
}
