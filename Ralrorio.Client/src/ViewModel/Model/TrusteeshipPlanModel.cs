/*
 * Two plain data holders for the view layer. TrusteeshipPlanModel carries one trusteeship plan: an
 * int Index plus stock, plan, amount, fee, price, ratio and date fields all held as text, and each
 * setter only stores into its backing field and raises no property change notification.
 * EntrustProp is a name and value pair of strings with no base class. Neither type parses, checks
 * or converts its values, so formatting and validation rest with the code that fills them.
 */
using System;
using Ralrorio.Base.Msg;
using Ralrorio.Client.Domain;
using Ralrorio.Base.LCache.Document;

namespace Ralrorio.Client.ViewModel.Model
{
    /// <summary>
    /// 托管方案模型。
    /// </summary>
    public class TrusteeshipPlanModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// Nothing in this class assigns or checks Index; any ordering or uniqueness depends on the
        /// code that fills the model.
        /// </summary>
        private int Index_;

        private string StockCode_;

        private string StockName_;

        private string PlanName_;

        private string PlanNum_;

        /// <summary>
        /// The quantity is text, so callers must parse it before doing arithmetic, and an empty or
        /// non-numeric string is kept as is.
        /// </summary>
        private string TrustAmount_;

        private string WhName_;

        /// <summary>
        /// Per-share fees are strings like the other amounts, so their number format is whatever
        /// the source supplied.
        /// </summary>
        private string UnitTrustFee_;

        private string UnitHangFee_;

        private string HangGuidePrice_;

        /// <summary>
        /// The two ratios are independent strings; nothing here checks that they are numeric or
        /// that they add up to any total.
        /// </summary>
        private string OnlineOfferRatio_;

        private string IpoOfferRatio_;

        /// <summary>
        /// Dates are kept as text without parsing, so a BeginDate later than EndDate is accepted.
        /// </summary>
        private string BeginDate_;
        private string EndDate_;
        public int Index
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Index_; }
            // Like every setter in this class, this only writes the field; a view bound to Index
            // shows the new value only when the binding is read again.
            set {  Index_ = value; }
        }
        /// <summary>
        /// 股票代码
        /// </summary>
        public string StockCode
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return StockCode_; }
            set { StockCode_ = value; }
        }
        /// <summary>
        /// 股票名称
        /// </summary>
        public string StockName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return StockName_; }
            set { StockName_ = value; }
        }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string PlanName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlanName_; }
            set { PlanName_ = value; }
        }
        /// <summary>
        /// 方案编号
        /// </summary>
        public string PlanNum
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return PlanNum_; }
            set { PlanNum_ = value; }
        }
        /// <summary>
        /// 托管数量
        /// </summary>
        public string TrustAmount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return TrustAmount_; }
            set { TrustAmount_ = value; }
        }
        /// <summary>
        /// 仓位名称
        /// </summary>
        public string WhName
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return WhName_; }
            set { WhName_ = value; }
        }
        /// <summary>
        /// 每股托管手续费
        /// </summary>
        public string UnitTrustFee
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return UnitTrustFee_; }
            set { UnitTrustFee_ = value; }
        }
        /// <summary>
        /// 每股挂单手续费
        /// </summary>
        public string UnitHangFee
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return UnitHangFee_; }
            set { UnitHangFee_ = value; }
        }
        /// <summary>
        /// 挂单指导单价
        /// </summary>
        public string HangGuidePrice
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return HangGuidePrice_; }
            set { HangGuidePrice_ = value; }
        }
        /// <summary>
        /// 线上分配比例
        /// </summary>
        public string OnlineOfferRatio
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return OnlineOfferRatio_; }
            set { OnlineOfferRatio_ = value; }
        }
        /// <summary>
        /// 线下分配比例
        /// </summary>
        public string IpoOfferRatio
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return IpoOfferRatio_; }
            set { IpoOfferRatio_ = value; }
        }
        /// <summary>
        /// 生效时间
        /// </summary>
        public string BeginDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return BeginDate_; }
            set { BeginDate_ = value; }
        }

        /// <summary>
        /// 失效时间
        /// </summary>
        public string EndDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return EndDate_; }
            // Assigning a field after the model is shown does not refresh bindings, since no
            // notification is raised; all fields need to be set before the object is handed to a
            // view.
            set { EndDate_ = value; }
        }
    }

    /// <summary> 
    ///合同条件属性表 
    /// </summary>
    public class EntrustProp
    {
        /// <summary>
        /// Name and Value are stored independently; nothing limits names to a fixed set or rejects
        /// duplicate names across a list of EntrustProp items.
        /// </summary>
        private string Name_;
        /// <summary> 属性名称 </summary> 
        public string Name
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Name_; }
            set { Name_ = value; }
        }
        private string Value_;
        /// <summary> 属性值 </summary> 
        public string Value
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Value_; }
            // Null and empty values are stored unchanged.
            set { Value_ = value; }
        }
    }
}
