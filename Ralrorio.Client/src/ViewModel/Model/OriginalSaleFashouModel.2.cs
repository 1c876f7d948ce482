using GalaSoft.MvvmLight;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 新股申购查询项目
    /// </summary>
    public class OriginalSaleFashouModel : ViewModelBase
    {
        #region 参数

        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; }
        /// <summary>
        /// 证券简称
        /// </summary>
        public string StockName { get; set; }
        /// <summary>
        /// 申购单位
        /// </summary>
        public string BuyUnit { get; set; }
        /// <summary>
        /// 发行数量
        /// </summary>
        public string IpoAmount { get; set; }
        /// <summary>
        /// 发行价格
        /// </summary>
        public string IpoPrice { get; set; }
        /// <summary>
        /// 发行费率
        /// </summary>
        public string IpoFeeRate { get; set; }
        /// <summary>
        /// 申购额度
        /// </summary>
        public string ApplyTotalAmount { get; set; }
        /// <summary>
        /// 可申购余额
        /// </summary>
        public string ApplyTotalBalance { get; set; }
        /// <summary>
        /// 申购费用
        /// </summary>
        public string ApplyTotalFee { get; set; }
        /// <summary>
        /// 申购金额
        /// </summary>
        public string ActualTotalAmount { get; set; }
        /// <summary>
        /// 资金余额
        /// </summary>
        public string ActualTotalBalance { get; set; }
        /// <summary>
        /// 实际费用
        /// </summary>
        public string ActualTotalFee { get; set; }
        /// <summary>
        /// 申购起始日期
        /// </summary>
        public string ApplyBeginDate { get; set; }
        /// <summary>
        /// 申购截至日期
        /// </summary>
        public string ApplyEndDate { get; set; }
        /// <summary>
        /// 申购确认日期
        /// </summary>
        public string ApplyAuditDate { get; set; }
        /// <summary>
        /// 交款确认日期
        /// </summary>
        public string PayConfirmDate { get; set; }
        /// <summary>
        /// 中签转入日期
        /// </summary>
        public string TransferDate { get; set; }

        #endregion
    }
}
