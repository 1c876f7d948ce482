namespace Ralrorio.Client.ViewModel.Model {
    /// <summary>
    /// Custody application row. No setter here raises PropertyChanged, so values set before the
    /// view binds are shown. A change made later is not shown until the row is rebound or replaced.
    /// </summary>
    public class TrusteeshipApplyModel : GalaSoft.MvvmLight.ViewModelBase {
        #region 序号

        /// <summary>
        /// Defaults to 0. Renumbering rows after they are bound does not update the view, because
        /// no change notification is raised.
        /// </summary>
        private int _index;

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        public int Index {
            get { return this._index; }
            set { this._index = value; }
        }
        #endregion 序号

        #region 编号

        private string _id;

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id {
            get { return this._id; }
            set { this._id = value; }
        }
        #endregion 编号

        #region 股票代码

        private string _stockCode;

        /// <summary>
        /// Gets or sets the stock code.
        /// </summary>
        /// <value>The stock code.</value>
        public string StockCode {
            get { return this._stockCode; }
            set { this._stockCode = value; }
        }
        #endregion 股票代码

        #region 股票名称

        private string _stockName;

        /// <summary>
        /// Gets or sets the name of the stock.
        /// </summary>
        /// <value>The name of the stock.</value>
        public string StockName {
            get { return this._stockName; }
            set { this._stockName = value; }
        }
        #endregion 股票名称

        #region 申请数量

        /// <summary>
        /// Quantities, amounts, fees and dates in this class are kept as strings and never parsed
        /// here, so their format is whatever the caller supplies.
        /// </summary>
        private string _applyNum;

        /// <summary>
        /// Gets or sets the apply num.
        /// </summary>
        /// <value>The apply num.</value>
        public string ApplyNum {
            get { return this._applyNum; }
            set { this._applyNum = value; }
        }
        #endregion 申请数量

        #region 托管金额

        private string _trustInAmount;

        /// <summary>
        /// Gets or sets the trust in amount.
        /// </summary>
        /// <value>The trust in amount.</value>
        public string TrustInAmount {
            get { return this._trustInAmount; }
            set { this._trustInAmount = value; }
        }
        #endregion 托管金额

        #region 委托仓库

        private string _whName;

        /// <summary>
        /// Gets or sets the name of the wh.
        /// </summary>
        /// <value>The name of the wh.</value>
        public string WhName {
            get { return this._whName; }
            set { this._whName = value; }
        }
        #endregion 委托仓库

        #region 佣金

        private string _hangFee;

        /// <summary>
        /// Gets or sets the hang FEE.
        /// </summary>
        /// <value>The hang FEE.</value>
        public string HangFee {
            get { return this._hangFee; }
            set { this._hangFee = value; }
        }
        #endregion 佣金

        #region 管理费

        private string _trustFee;

        /// <summary>
        /// Gets or sets the trust FEE.
        /// </summary>
        /// <value>The trust FEE.</value>
        public string TrustFee {
            get { return this._trustFee; }
            set { this._trustFee = value; }
        }
        #endregion 管理费

        #region 申请状态

        /// <summary>
        /// The status is held as given. OperationText and OperationVisible are not derived from it,
        /// so nothing here keeps the three in step.
        /// </summary>
        private string _auditStatus;

        /// <summary>
        /// Gets or sets the status of the apply.
        /// </summary>
        /// <value>The status of the apply.</value>
        public string AuditStatus {
            get { return this._auditStatus; }
            set { this._auditStatus = value; }
        }
        #endregion 申请状态

        #region 申请时间

        private string _applyDate;

        /// <summary>
        /// Gets or sets the apply date.
        /// </summary>
        /// <value>The apply date.</value>
        public string ApplyDate {
            get { return this._applyDate; }
            set { this._applyDate = value; }
        }
        #endregion 申请时间

        #region 起始时间

        /// <summary>
        /// Nothing here checks that the begin date precedes the end date, in this pair or in the
        /// AppleBeginDate/AppleEndDate pair.
        /// </summary>
        private string _trustBeginDate;

        /// <summary>
        /// Gets or sets the trust begin date.
        /// </summary>
        /// <value>The trust begin date.</value>
        public string TrustBeginDate {
            get { return this._trustBeginDate; }
            set { this._trustBeginDate = value; }
        }
        #endregion 起始时间

        #region 终止时间

        private string _trustEndDate;

        /// <summary>
        /// Gets or sets the trust end date.
        /// </summary>
        /// <value>The trust end date.</value>
        public string TrustEndDate {
            get { return this._trustEndDate; }
            set { this._trustEndDate = value; }
        }
        #endregion 终止时间

        #region 预约起始时间

        private string _appleBeginDate;

        /// <summary>
        /// Gets or sets the apple begin date.
        /// </summary>
        /// <value>The apple begin date.</value>
        public string AppleBeginDate {
            get { return this._appleBeginDate; }
            set { this._appleBeginDate = value; }
        }
        #endregion 预约起始时间

        #region 预约终止时间

        private string _appleEndDate;

        /// <summary>
        /// Gets or sets the apple end date.
        /// </summary>
        /// <value>The apple end date.</value>
        public string AppleEndDate {
            get { return this._appleEndDate; }
            set { this._appleEndDate = value; }
        }
        #endregion 预约终止时间

        #region 操作按钮中文

        private string _operationText;

        /// <summary>
        /// Gets or sets the operation text.
        /// </summary>
        /// <value>The operation text.</value>
        public string OperationText {
            get { return this._operationText; }
            set { this._operationText = value; }
        }
        #endregion 操作按钮中文

        #region 操作按钮可见

        /// <summary>
        /// Defaults to false until a caller assigns it.
        /// </summary>
        private bool _operationVisible;

        /// <summary>
        /// Gets or sets a value indicating whether [operation visible].
        /// </summary>
        /// <value><c>true</c> if [operation visible]; otherwise, <c>false</c>.</value>
        public bool OperationVisible {
            get { return this._operationVisible; }
            set { this._operationVisible = value; }
        }
        #endregion 操作按钮可见
    }
}
