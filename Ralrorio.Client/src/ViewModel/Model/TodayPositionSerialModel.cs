/*
 * Carries one entry of today's position ledger as a flat set of string values: dates and time,
 * client, market, security, business type, amounts, remark and several identifiers. Nothing here
 * converts or validates these values. The setters raise no change notification even though the
 * type derives from ViewModelBase, so values should be set before binding; changes made afterwards
 * do not reach a bound view.
 */
using GalaSoft.MvvmLight;
// ReSharper disable InconsistentNaming

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 今日持仓流水
    /// </summary>
    public class TodayPositionSerialModel : ViewModelBase
    {
        /// <summary>
        /// Leaves all 22 properties null; each one must be set on its own.
        /// </summary>
        public TodayPositionSerialModel()
        {
        }

        /// <summary>
        /// InitDate and CurrDate are separate fields; nothing here copies one into the other or
        /// checks that they agree.
        /// </summary>
        public string InitDate
        {
            get { return _initDate; }
            set { _initDate = value; }
        }
        /// <summary>
        /// 流水号
        /// </summary>
        public string SerialNo
        {
            get { return _serialNo; }
            set { _serialNo = value; }
        }
        /// <summary>
        /// 日期
        /// </summary>
        public string CurrDate
        {
            get { return _currDate; }
            set { _currDate = value; }
        }
        /// <summary>
        /// 时间
        /// </summary>
        public string CurrTime
        {
            get { return _currTime; }
            set { _currTime = value; }
        }
        /// <summary>
        /// 客户号
        /// </summary>
        public string ClientId
        {
            get { return _clientId; }
            set { _clientId = value; }
        }
        /// <summary>
        /// 交易市场类别
        /// </summary>
        public string ExchangeType
        {
            get { return _exchangeType; }
            set { _exchangeType = value; }
        }
        /// <summary>
        /// ExchangeName is stored independently of ExchangeType, so setting the code does not
        /// update the name and callers must set both to keep them consistent. The same holds for
        /// StockType with TypeName and for BusinessFlag with BusinessFlagName.
        /// </summary>
        public string ExchangeName
        {
            get { return _exchangeName; }
            set { _exchangeName = value; }
        }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode
        {
            get { return _stockCode; }
            set { _stockCode = value; }
        }
        /// <summary>
        /// 证券名称
        /// </summary>
        public string StockName
        {
            get { return _stockName; }
            set { _stockName = value; }
        }
        /// <summary>
        /// 证券类别
        /// </summary>
        public string StockType
        {
            get { return _stockType; }
            set { _stockType = value; }
        }
        public string TypeName
        {
            get { return _typeName; }
            set { _typeName = value; }
        }
        /// <summary>
        /// 业务类别
        /// </summary>
        public string BusinessFlag
        {
            get { return _businessFlag; }
            set { _businessFlag = value; }
        }
        public string BusinessFlagName
        {
            get { return _businessFlagName; }
            set { _businessFlagName = value; }
        }
        /// <summary>
        /// 发生数量
        /// </summary>
        public string OccurAmount
        {
            // OccurAmount, PostAmount, EnableAmount and FetchAmount are text, so any sign, decimal
            // places or formatting from the source survive unchanged, and any arithmetic needs an
            // explicit parse first.
            get { return _occurAmount; }
            set { _occurAmount = value; }
        }
        /// <summary>
        /// 后余额
        /// </summary>
        public string PostAmount
        {
            get { return _postAmount; }
            set { _postAmount = value; }
        }
        /// <summary>
        /// 摘要
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        /// <summary>
        /// 委托编号
        /// </summary>
        public string EntrustNo
        {
            get { return _entrustNo; }
            set { _entrustNo = value; }
        }
        /// <summary>
        /// 唯一流水号，用于在交收中标明来源流水号。
        /// </summary>
        public string BizUniqueId
        {
            // BizUniqueId, EntrustNo, BusinessDetailNo, SerialNo and JoinSerialNo are independent
            // strings; this class enforces no uniqueness among them and no link between them.
            get { return _bizUniqueId; }
            set { _bizUniqueId = value; }
        }
        /// <summary>
        /// 可用数量
        /// </summary>
        public string EnableAmount
        {
            get { return _enableAmount; }
            set { _enableAmount = value; }
        }
        /// <summary>
        /// 提取数量
        /// </summary>
        public string FetchAmount
        {
            get { return _fetchAmount; }
            set { _fetchAmount = value; }
        }
        /// <summary>
        /// 业务编号
        /// </summary>
        public string BusinessDetailNo
        {
            get { return _businessDetailNo; }
            set { _businessDetailNo = value; }
        }
        /// <summary>
        /// 流水号
        /// </summary>
        public string JoinSerialNo
        {
            // JoinSerialNo has the same doc label as SerialNo but its own backing field, so the
            // two can hold different values.
            get { return _joinSerialNo; }
            set { _joinSerialNo = value; }
        }

        #region Private member

        /// <summary>
        /// The backing fields start null and are reached only through the properties above.
        /// </summary>
        private string _initDate;
        private string _serialNo;
        private string _currDate;
        private string _currTime;
        private string _clientId;
        private string _exchangeType;
        private string _exchangeName;
        private string _stockCode;
        private string _stockName;
        private string _stockType;
        private string _typeName;
        private string _businessFlag;
        private string _businessFlagName;
        private string _occurAmount;
        private string _postAmount;
        private string _remark;
        private string _entrustNo;
        private string _bizUniqueId;
        private string _enableAmount;
        private string _fetchAmount;
        private string _businessDetailNo;
        private string _joinSerialNo;

        #endregion
    }
}
