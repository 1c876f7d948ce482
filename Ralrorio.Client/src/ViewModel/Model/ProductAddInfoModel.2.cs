using System;
using GalaSoft.MvvmLight;
namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 发行列表
    /// </summary>
    public class ProductAddInfoModel : ViewModelBase
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 证券代码
        /// </summary>
        public string StockCode { get; set; }
        /// <summary>
        /// 股票申购价格
        /// </summary>
        public string StockPrice { get; set; }
        /// <summary>
        /// 发行总数量
        /// </summary>
        public string OfferTotalAmount { get; set; }
        /// <summary>
        /// 发行总金额
        /// </summary>
        public string OfferTotalBalance { get; set; }
        /// <summary>
        /// 发行费用系数
        /// </summary>
        public string OfferFeeRate { get; set; }
        /// <summary>
        /// 实际配售总数量
        /// </summary>
        public string ActualTotalAmount { get; set; }
        /// <summary>
        /// 实际配售总金额
        /// </summary>
        public string ActualTotalBalance { get; set; }
        /// <summary>
        /// 实际配售总费用
        /// </summary>
        public string ActualTotalFee { get; set; }
        /// <summary>
        /// 发行状态
        /// </summary>
        public string OfferStatus { get; set; }
        /// <summary>
        /// 申请总金额
        /// </summary>
        public string ApplyTotalBalance { get; set; }
        /// <summary>
        /// 申请总数量
        /// </summary>
        public string ApplyTotalAmount { get; set; }
        /// <summary>
        /// 申请总费用
        /// </summary>
        public string ApplyTotalFee { get; set; }
        /// <summary>
        /// 登记日期
        /// </summary>
        public string RegisterDate { get; set; }
        /// <summary>
        /// 申购开始日期
        /// </summary>
        public string ApplyBeginDate { get; set; }

        /// <summary>
        /// 申购结束日期
        /// </summary>
        public string ApplyEndDate { get; set; }
        /// <summary>
        /// 上市日期
        /// </summary>
        public string MarketDate { get; set; }
    }
}
