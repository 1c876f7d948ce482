using GalaSoft.MvvmLight;
namespace Ralrorio.Client.ViewModel.Model
{

    /// <summary>
    /// 当日持仓流水.
    /// </summary>
    public class TodayPositionSerialModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// 发生日期.
        /// </summary>
        private string initDate;

        /// <summary>
        /// 流水号.
        /// </summary>
        private string serialNo;

        /// <summary>
        /// 清算日期.
        /// </summary>
        private string currDate;

        /// <summary>
        /// 发生时间.
        /// </summary>
        private string currTime;

        /// <summary>
        /// 资产账户.
        /// </summary>
        private string clientId;

        /// <summary>
        /// 交易市场.
        /// </summary>
        private string exchangeType;

        /// <summary>
        /// 市场名称.
        /// </summary>
        private string exchangeName;

        /// <summary>
        /// 证券代码.
        /// </summary>
        private string stockCode;

        /// <summary>
        /// 证券名称.
        /// </summary>
        private string stockName;

        /// <summary>
        /// 证券类别.
        /// </summary>
        private string stockType;

        /// <summary>
        /// 证券类别名称.
        /// </summary>
        private string typeName;

        /// <summary>
        /// 发生业务类别.
        /// </summary>
        private string businessFlag;

        /// <summary>
        /// 发生业务名称.
        /// </summary>
        private string businessFlagName;

        /// <summary>
        /// 发生金额.
        /// </summary>
        private string occurAmount;

        /// <summary>
        /// 发生后持仓量.
        /// </summary>
        private string postAmount;

        /// <summary>
        /// 备注.
        /// </summary>
        private string remark;

        /// <summary>
        /// 主委托号.
        /// </summary>
        private string entrustNo;

        /// <summary>
        /// 唯一标识.
        /// </summary>
        private string bizUniqueId;

        /// <summary>
        /// 可卖量.
        /// </summary>
        private string enableAmount;

        /// <summary>
        /// 实入量.
        /// </summary>
        private string fetchAmount;

        /// <summary>
        /// 业务明细编号.
        /// </summary>
        private string businessDetailNo;

        /// <summary>
        /// 交易关系流水号.
        /// </summary>
        private string joinSerialNo;
        #endregion
        #region public

        /// <summary>
        /// 发生日期.
        /// </summary>
        public string InitDate
        {
            // All fields are strings, including dates, times and amounts. Nothing is parsed or
            // validated here, so the format, nulls and empty values pass through to the view
            // unchanged.
            get { return this.initDate; }
            set { this.initDate = value; }
        }

        /// <summary>
        /// 流水号.
        /// </summary>
        public string SerialNo
        {
            get { return this.serialNo; }
            set { this.serialNo = value; }
        }

        /// <summary>
        /// 清算日期.
        /// </summary>
        public string CurrDate
        {
            // InitDate and CurrDate are separate values, and this class never makes them agree.
            get { return this.currDate; }
            set { this.currDate = value; }
        }

        /// <summary>
        /// 发生时间.
        /// </summary>
        public string CurrTime
        {
            get { return this.currTime; }
            set { this.currTime = value; }
        }

        /// <summary>
        /// 资产账户.
        /// </summary>
        public string ClientId
        {
            get { return this.clientId; }
            set { this.clientId = value; }
        }

        /// <summary>
        /// 交易市场.
        /// </summary>
        public string ExchangeType
        {
            // ExchangeType and ExchangeName are set independently. No lookup here ties the name to
            // the type, so a caller that sets only one leaves the other null.
            get { return this.exchangeType; }
            set { this.exchangeType = value; }
        }

        /// <summary>
        /// 市场名称.
        /// </summary>
        public string ExchangeName
        {
            get { return this.exchangeName; }
            set { this.exchangeName = value; }
        }

        /// <summary>
        /// 证券代码.
        /// </summary>
        public string StockCode
        {
            get { return this.stockCode; }
            set { this.stockCode = value; }
        }

        /// <summary>
        /// 证券名称.
        /// </summary>
        public string StockName
        {
            get { return this.stockName; }
            set { this.stockName = value; }
        }

        /// <summary>
        /// 证券类别.
        /// </summary>
        public string StockType
        {
            // StockType and TypeName are a code and a display name that the caller sets
            // separately. The same holds for BusinessFlag and BusinessFlagName.
            get { return this.stockType; }
            set { this.stockType = value; }
        }

        /// <summary>
        /// 证券类别名称.
        /// </summary>
        public string TypeName
        {
            get { return this.typeName; }
            set { this.typeName = value; }
        }

        /// <summary>
        /// 发生业务类别.
        /// </summary>
        public string BusinessFlag
        {
            get { return this.businessFlag; }
            set { this.businessFlag = value; }
        }

        /// <summary>
        /// 发生业务名称.
        /// </summary>
        public string BusinessFlagName
        {
            get { return this.businessFlagName; }
            set { this.businessFlagName = value; }
        }

        /// <summary>
        /// 发生金额.
        /// </summary>
        public string OccurAmount
        {
            // OccurAmount, PostAmount, EnableAmount and FetchAmount are raw strings. Any sorting
            // or summing in a view treats them as text unless the caller converts them; for
            // example, "10" sorts before "9".
            get { return this.occurAmount; }
            set { this.occurAmount = value; }
        }

        /// <summary>
        /// 发生后持仓量.
        /// </summary>
        public string PostAmount
        {
            get { return this.postAmount; }
            set { this.postAmount = value; }
        }

        /// <summary>
        /// 备注.
        /// </summary>
        public string Remark
        {
            get { return this.remark; }
            set { this.remark = value; }
        }

        /// <summary>
        /// 主委托号.
        /// </summary>
        public string EntrustNo
        {
            get { return this.entrustNo; }
            set { this.entrustNo = value; }
        }

        /// <summary>
        /// 唯一标识.
        /// </summary>
        public string BizUniqueId
        {
            // This class does not enforce that the ID is unique; nothing here compares records.
            get { return this.bizUniqueId; }
            set { this.bizUniqueId = value; }
        }

        /// <summary>
        /// 可卖量.
        /// </summary>
        public string EnableAmount
        {
            get { return this.enableAmount; }
            set { this.enableAmount = value; }
        }

        /// <summary>
        /// 实入量.
        /// </summary>
        public string FetchAmount
        {
            get { return this.fetchAmount; }
            set { this.fetchAmount = value; }
        }

        /// <summary>
        /// 业务明细编号.
        /// </summary>
        public string BusinessDetailNo
        {
            get { return this.businessDetailNo; }
            set { this.businessDetailNo = value; }
        }

        /// <summary>
        /// 交易关系流水号.
        /// </summary>
        public string JoinSerialNo
        {
            get { return this.joinSerialNo; }
            set { this.joinSerialNo = value; }
        }
        #endregion

        /// <summary>
        /// Inherits ViewModelBase, but no setter raises PropertyChanged. Changing a property after
        /// the record is bound does not refresh the view, so populate the record fully first, or
        /// replace it.
        /// </summary>
        public TodayPositionSerialModel()
        {
        }
    }
}
