/*
 * Holds one trusteeship application as a flat set of plain properties: mostly text, plus an int
 * position and a bool flag. It derives from ViewModelBase, yet no setter here calls
 * RaisePropertyChanged, so a view bound to an instance reads each value when the binding is made
 * and is not told of later assignments. Nothing is validated or converted. Every string field
 * starts as null and the bool as false until assigned.
 */
using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// Only the base class behaviour is inherited; this type adds storage and no logic of its own.
    /// </summary>
    public class TrusteeshipApplyModel : ViewModelBase
    {
        #region public property

        private int _index;
        public int Index
        {
            get { return _index; }
            set
            {
                // Index is a plain assignment; unlike the transfer model, no change event follows
                // it.
                _index = value;
            }
        }

        /// <summary>
        /// The backing field's name differs from the property it serves, so searching for the
        /// property name will not find this field.
        /// </summary>
        private string _trust_id;
        /// <summary>
        /// 托管Id
        /// </summary>
        public string Id
        {
            get { return _trust_id; }
            set { _trust_id = value; }
        }

        private string _stockCode;
        /// <summary>
        /// 股票代码
        /// </summary>
        public string StockCode
        {
            get { return _stockCode; }
            set { _stockCode = value; }
        }

        private string _stockName;
        /// <summary>
        /// 股票名称
        /// </summary>
        public string StockName
        {
            get { return _stockName; }
            set { _stockName = value; }
        }

        private string _applyNum;
        /// <summary>
        /// 申请数
        /// </summary>
        public string ApplyNum
        {
            get { return _applyNum; }
            // Quantities such as this are stored as text, so any arithmetic or comparison needs a
            // parse first.
            set { _applyNum = value; }
        }

        private string _trustInAmount;
        /// <summary>
        /// 托管数量
        /// </summary>
        public string TrustInAmount
        {
            get { return _trustInAmount; }
            set { _trustInAmount = value; }
        }

        private string _whName;
        /// <summary>
        /// 券商
        /// </summary>
        public string WhName
        {
            get { return _whName; }
            set { _whName = value; }
        }

        private string _hangFee;
        /// <summary>
        /// 成本价
        /// </summary>
        public string HangFee
        {
            get { return _hangFee; }
            // Fee values are likewise strings, and no numeric format is enforced on them.
            set { _hangFee = value; }
        }

        private string _trustFee;
        /// <summary>
        /// 托管费
        /// </summary>
        public string TrustFee
        {
            get { return _trustFee; }
            set { _trustFee = value; }
        }

        private string _auditStatus;
        /// <summary>
        /// 审核状态
        /// </summary>
        public string AuditStatus
        {
            get { return _auditStatus; }
            set { _auditStatus = value; }
        }

        private string _applyDate;
        /// <summary>
        /// 申请日期
        /// </summary>
        public string ApplyDate
        {
            get { return _applyDate; }
            // Date and time fields keep text in whatever form it is assigned; no DateTime
            // conversion happens here, and begin and end values are never compared.
            set { _applyDate = value; }
        }

        private string _trustBeginDate;
        /// <summary>
        /// 托管生效时间
        /// </summary>
        public string TrustBeginDate
        {
            get { return _trustBeginDate; }
            set { _trustBeginDate = value; }
        }

        private string _trustEndDate;
        /// <summary>
        /// 托管结束时间
        /// </summary>
        public string TrustEndDate
        {
            get { return _trustEndDate; }
            set { _trustEndDate = value; }
        }

        private string _appleBeginDate;
        /// <summary>
        /// 发送到柜台时间
        /// </summary>
        public string AppleBeginDate
        {
            get { return _appleBeginDate; }
            set { _appleBeginDate = value; }
        }

        private string _appleEndDate;
        /// <summary>
        /// 发送到柜台结束时间
        /// </summary>
        public string AppleEndDate
        {
            get { return _appleEndDate; }
            set { _appleEndDate = value; }
        }

        private string _operationText;
        /// <summary>
        /// 操作文本
        /// </summary>
        public string OperationText
        {
            get { return _operationText; }
            set { _operationText = value; }
        }

        private bool _operationVisible;
        /// <summary>
        /// 操作可见性
        /// </summary>
        public bool OperationVisible
        {
            get { return _operationVisible; }
            // OperationVisible stays false until it is set, and no code here ties it to
            // OperationText.
            set { _operationVisible = value; }
        }
        #endregion
    }
}
