using GalaSoft.MvvmLight;
using System;
using System.Windows;
namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 发行详情
    /// </summary>
    public class ProductAddDetailModel : ViewModelBase
    {
        /// <summary>
        /// 序号
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 记录id值
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 发行计划ID
        /// </summary>
        public string OfferId { get; set; }
        /// <summary>
        /// 证劵代码
        /// </summary>
        public string StockCode { get; set; }
        /// <summary>
        /// 证劵名称
        /// </summary>
        public string StockName { get; set; }
        /// <summary>
        /// 交易单元
        /// </summary>
        public string BuyUnit { get; set; }
        /// <summary>
        /// 增发类型
        /// </summary>
        public string OfferType { get; set; }
        /// <summary>
        /// 发行数量
        /// </summary>
        public string ActualOfferAmount { get; set; }

        /// <summary>
        /// 剩余数量
        /// </summary>
        public string SurplusOfferAmount { get; set; }
        /// <summary>
        /// 发行预配额度
        /// </summary>
        public string PreOfferAmount { get; set; }
        /// <summary>
        /// 发行预配金额
        /// </summary>
        public string PreOfferBalance { get; set; }
        /// <summary>
        /// 发行预配费用
        /// </summary>
        public string PreOfferFee { get; set; }
        /// <summary>
        /// 申请状态
        /// </summary>
        public string ApplyStatus { get; set; }
        /// <summary>
        /// 股票申购价格
        /// </summary>
        public string StockPrice { get; set; }
        /// <summary>
        /// 发行状态
        /// </summary>
        public string OfferStatus { get; set; }
        /// <summary>
        /// 发行费用系数
        /// </summary>
        public string OfferFeeRate { get; set; }
        /// <summary>
        /// 申购时间
        /// </summary>
        public string ApplyDate { get; set; }

        /// <summary>
        /// Only OperationText and OperationVisible raise PropertyChanged, so they are the only
        /// members whose changes reach bound views after the row is shown; the other properties are
        /// read once at binding and must be set before display or the view won't refresh.
        /// </summary>
        private string _operationText;
        /// <summary>
        /// 操作文字
        /// </summary>
        public string OperationText
        {
            get { return _operationText; }
            set
            {
                _operationText = value;
                // The name string must match the property name exactly; a rename without updating
                // it silently stops the view from updating.
                RaisePropertyChanged("OperationText");
            }
        }
        /// <summary>
        /// Defaults to Visibility.Visible (enum value zero) until a value is assigned, so the
        /// button shows unless it is hidden explicitly.
        /// </summary>
        private Visibility _operationVisible;
        /// <summary>
        /// 操作按钮隐藏
        /// </summary>
        public Visibility OperationVisible
        {
            get { return _operationVisible; }
            set
            {
                _operationVisible = value;
                // Raised on every assignment, even when the value is unchanged.
                RaisePropertyChanged("OperationVisible");
            }
        }
    }
}
