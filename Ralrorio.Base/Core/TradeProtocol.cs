namespace Ralrorio.Base.Core
{
    /// <summary>
    /// 交易服务器上发售、提货、托管、结算等功能的功能号（请求方法 -> 功能号）
    /// </summary>
    public static class TradeProtocol
    {
        /// <summary>ReqTrusteeshipSubmit 受托函提交</summary>
        public const string TRUSTEESHIP_SUBMIT = "730461";

        /// <summary>ReqTrusteeshipCancel 受托函撤销</summary>
        public const string TRUSTEESHIP_CANCEL = "730462";

        /// <summary>ReqTrusteeshipApplicationQuery 受托申请查询</summary>
        public const string TRUSTEESHIP_APPLICATIONQUERY = "730463";

        /// <summary>ReqTodaySettle 当日结转</summary>
        public const string TODAY_SETTLE = "730464";

        /// <summary>ReqTodayFundSerial 当日资金流水</summary>
        public const string TODAY_FUND_SERIAL = "730465";

        /// <summary>ReqTodayPositionSerial 当日持仓流水</summary>
        public const string TODAY_POSITION_SERIAL = "730466";

        /// <summary>ReqOriginalSaleRegistInfoQuery 发售登记查询</summary>
        public const string ORIGINAL_SALE_REGIST_INFO_QUERY = "730467";

        /// <summary>ReqOriginalSaleSubmit 发售申购</summary>
        public const string ORIGINAL_SALE_SUBMIT = "730468";

        /// <summary>ReqOriginalSaleCancel 发售撤单</summary>
        public const string ORIGINAL_SALE_CANCEL = "730469";

        /// <summary>ReqOriginalSaleInfoQuery 发售申购查询</summary>
        public const string ORIGINAL_SALE_INFO_QUERY = "730470";

        /// <summary>ReqOriginalSalePay 发售缴款</summary>
        public const string ORIGINAL_SALE_PAY = "730471";

        /// <summary>ReqProductAddRegistInfoQuery 增发登记查询</summary>
        public const string PRODUCT_ADD_REGIST_INFO_QUERY = "730472";

        /// <summary>ReqProductAddDetailQuery 增发明细查询</summary>
        public const string PRODUCT_ADD_DETAIL_QUERY = "730473";

        /// <summary>ReqProductAddPay 增发缴款</summary>
        public const string PRODUCT_ADD_DIRECTLY_PAY = "730474";

        /// <summary>ReqResetPwd 重置密码</summary>
        public const string RESET_PWD = "123456";

        /// <summary>ReqSendSms 发送短信</summary>
        public const string SMS_SENDSMS = "123500";

        /// <summary>ReqPositionDetail 持仓明细</summary>
        public const string POSITION_DETAIL = "7302742";

        /// <summary>ReqPickUpApply 提货申请</summary>
        public const string SPE_CUST_TAKE_NOSTANDARD = "730745";

        /// <summary>ReqPickUpBatchApply 批量提货申请</summary>
        public const string SPE_CUST_TAKE_BATCH_NOSTANDARD = "730748";

        /// <summary>ReqPickUpApplyQuery 提货申请查询</summary>
        public const string SPE_QUERY_TAKE_APPLY_NOSTANDARD = "730746";

        /// <summary>ReqPickUpApplyCancel 提货申请撤销</summary>
        public const string SPE_CANCEL_TAKE_APPLY_NOSTANDARD = "7302747";

        /// <summary>ReqRationQuery 配售查询</summary>
        public const string RATION_QUERY = "730760";

        /// <summary>ReqRationBuy 配售买入</summary>
        public const string RATION_BUY = "730763";

        /// <summary>ReqCurAccountChecking 当前对账</summary>
        public const string CUR_ACCOUNT_CHECKING = "730770";

        /// <summary>ReqHisAccountChecking 历史对账</summary>
        public const string HIS_ACCOUNT_CHECKING = "730771";

        /// <summary>ReqQueryGoodsInfoNoStandard 非标商品查询</summary>
        public const string QUERY_GOODS_INFO_NOSTANDARD = "7308002";

        /// <summary>ReqDeliveryNoStandard 非标交收申请</summary>
        public const string DELIVERY_NO_STANDARD = "7308017";

        /// <summary>ReqQueryDeliveryNoStandard 非标交收查询</summary>
        public const string QUERY_DELIVERY_NO_STANDARD = "7308026";

        /// <summary>ReqSpCancelDeliveryApplyNoStandard(Ex) 非标交收撤销</summary>
        public const string SP_CANCEL_DELIVERY_APPLY_NOSTANDARD = "7308036";

        /// <summary>ReqQueryBankChannelDesc 银行通道说明</summary>
        public const string QUERY_BANK_CHANNEL_DESC = "904101";
    }
}
