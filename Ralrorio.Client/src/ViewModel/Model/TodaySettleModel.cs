using GalaSoft.MvvmLight;
namespace Ralrorio.Client.ViewModel.Model
{

    /// <summary>
    /// 当日清算.
    /// </summary>
    public class TodaySettleModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// 发生日期.
        /// </summary>
        private string initDate;

        /// <summary>
        /// 币种.
        /// </summary>
        private string moneyType;

        /// <summary>
        /// 资产账户.
        /// </summary>
        private string clientId;

        /// <summary>
        /// 客户名称.
        /// </summary>
        private string clientName;

        /// <summary>
        /// 分支机构代码.
        /// </summary>
        private string branchNo;

        /// <summary>
        /// 分支机构.
        /// </summary>
        private string branchName;

        /// <summary>
        /// 当前余额.
        /// </summary>
        private string currentBalance;

        /// <summary>
        /// 持仓市值.
        /// </summary>
        private string positionBalance;

        /// <summary>
        /// 入金金额.
        /// </summary>
        private string inBalance;

        /// <summary>
        /// 出金金额.
        /// </summary>
        private string outBalance;

        /// <summary>
        /// 买入入金笔数.
        /// </summary>
        private string buyInTimes;

        /// <summary>
        /// 买入入金金额.
        /// </summary>
        private string buyInBalance;

        /// <summary>
        /// 买入入金费用.
        /// </summary>
        private string buyInFee;

        /// <summary>
        /// 买入出金笔数.
        /// </summary>
        private string buyOutTimes;

        /// <summary>
        /// 买入出金金额.
        /// </summary>
        private string buyOutBalance;

        /// <summary>
        /// 买入出金费用.
        /// </summary>
        private string buyOutFee;

        /// <summary>
        /// 未申报金额.
        /// </summary>
        private string preorderBalance;

        /// <summary>
        /// 未申报费用.
        /// </summary>
        private string preorderFee;

        /// <summary>
        /// 卖出金额.
        /// </summary>
        private string saleBalance;

        /// <summary>
        /// 卖出费用.
        /// </summary>
        private string saleFee;
        #endregion
        #region public

        /// <summary>
        /// 发生日期.
        /// </summary>
        public string InitDate
        {
            // Every figure, including balances, counts and fees, is held as a string exactly as
            // supplied. Nothing here parses, rounds or totals them, and null or empty values reach
            // the view as they are.
            get { return this.initDate; }
            set { this.initDate = value; }
        }

        /// <summary>
        /// 币种.
        /// </summary>
        public string MoneyType
        {
            // The currency is stored alongside the amounts but is not applied to them. Any
            // formatting by currency is up to the view or the caller.
            get { return this.moneyType; }
            set { this.moneyType = value; }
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
        /// 客户名称.
        /// </summary>
        public string ClientName
        {
            get { return this.clientName; }
            set { this.clientName = value; }
        }

        /// <summary>
        /// 分支机构代码.
        /// </summary>
        public string BranchNo
        {
            get { return this.branchNo; }
            set { this.branchNo = value; }
        }

        /// <summary>
        /// 分支机构.
        /// </summary>
        public string BranchName
        {
            get { return this.branchName; }
            set { this.branchName = value; }
        }

        /// <summary>
        /// 当前余额.
        /// </summary>
        public string CurrentBalance
        {
            // CurrentBalance and PositionBalance are independent inputs. This class neither
            // derives one from the other nor checks them against the in and out amounts.
            get { return this.currentBalance; }
            set { this.currentBalance = value; }
        }

        /// <summary>
        /// 持仓市值.
        /// </summary>
        public string PositionBalance
        {
            get { return this.positionBalance; }
            set { this.positionBalance = value; }
        }

        /// <summary>
        /// 入金金额.
        /// </summary>
        public string InBalance
        {
            get { return this.inBalance; }
            set { this.inBalance = value; }
        }

        /// <summary>
        /// 出金金额.
        /// </summary>
        public string OutBalance
        {
            get { return this.outBalance; }
            set { this.outBalance = value; }
        }

        /// <summary>
        /// 买入入金笔数.
        /// </summary>
        public string BuyInTimes
        {
            // The counts, such as BuyInTimes and BuyOutTimes, are strings like the amounts.
            // Arithmetic on them needs a parse by the caller, which must handle null, empty or
            // non-numeric text.
            get { return this.buyInTimes; }
            set { this.buyInTimes = value; }
        }

        /// <summary>
        /// 买入入金金额.
        /// </summary>
        public string BuyInBalance
        {
            get { return this.buyInBalance; }
            set { this.buyInBalance = value; }
        }

        /// <summary>
        /// 买入入金费用.
        /// </summary>
        public string BuyInFee
        {
            // Each fee stands beside its matching amount as a separate string. The amount does not
            // include or subtract the fee here.
            get { return this.buyInFee; }
            set { this.buyInFee = value; }
        }

        /// <summary>
        /// 买入出金笔数.
        /// </summary>
        public string BuyOutTimes
        {
            get { return this.buyOutTimes; }
            set { this.buyOutTimes = value; }
        }

        /// <summary>
        /// 买入出金金额.
        /// </summary>
        public string BuyOutBalance
        {
            get { return this.buyOutBalance; }
            set { this.buyOutBalance = value; }
        }

        /// <summary>
        /// 买入出金费用.
        /// </summary>
        public string BuyOutFee
        {
            get { return this.buyOutFee; }
            set { this.buyOutFee = value; }
        }

        /// <summary>
        /// 未申报金额.
        /// </summary>
        public string PreorderBalance
        {
            // PreorderBalance and PreorderFee are kept apart from the buy and sale figures. No
            // total across these groups is computed in this class.
            get { return this.preorderBalance; }
            set { this.preorderBalance = value; }
        }

        /// <summary>
        /// 未申报费用.
        /// </summary>
        public string PreorderFee
        {
            get { return this.preorderFee; }
            set { this.preorderFee = value; }
        }

        /// <summary>
        /// 卖出金额.
        /// </summary>
        public string SaleBalance
        {
            get { return this.saleBalance; }
            set { this.saleBalance = value; }
        }

        /// <summary>
        /// 卖出费用.
        /// </summary>
        public string SaleFee
        {
            get { return this.saleFee; }
            set { this.saleFee = value; }
        }
        #endregion

        /// <summary>
        /// Inherits ViewModelBase, but its setters raise no PropertyChanged. A bound view shows
        /// values from the time the binding reads them, so fill the object before binding, or
        /// replace it to refresh.
        /// </summary>
        public TodaySettleModel()
        {
        }
    }
}
