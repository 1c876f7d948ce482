namespace Ralrorio.Base.Api
{
    /// <summary>
    /// 公共服务器的功能号（请求方法 -> 功能号）
    /// </summary>
    public static class CommonFuncNo
    {
        /// <summary>用户加载资料，ReqLoad</summary>
        public const string Load = "1";

        /// <summary>查询配股概要，ReqQueryShareInfo</summary>
        public const string QueryShareInfo = "2";

        /// <summary>修改窗口（服务器推送）</summary>
        public const string WindowChange = "3";

        /// <summary>资金归集签署（服务器推送）</summary>
        public const string SubrogationContractSign = "4";

        /// <summary>新功能需求反馈，ReqSuggest</summary>
        public const string Suggest = "5";
    }

    /// <summary>
    /// 交易服务器上分级基金与银行的功能号（请求方法 -> 功能号）
    /// </summary>
    public static class TradeFuncNo
    {
        /// <summary>ReqCfItemQuery</summary>
        public const string CfItemQuery = "10001";

        /// <summary>ReqCfSubscribe</summary>
        public const string CfSubscribe = "10002";

        /// <summary>ReqCfSubscribeQuery</summary>
        public const string CfSubscribeQuery = "10003";

        /// <summary>ReqCfRightsAndInterestsQuery</summary>
        public const string CfRightsAndInterestsQuery = "10004";

        /// <summary>ReqCfIntentTrade</summary>
        public const string CfIntentTrade = "10005";

        /// <summary>ReqCfDealTrade</summary>
        public const string CfDealTrade = "10006";

        /// <summary>ReqCfOrderCancelTrade</summary>
        public const string CfOrderCancelTrade = "10007";

        /// <summary>ReqCfSubrogation</summary>
        public const string CfSubrogation = "10008";

        /// <summary>ReqCfRightWaySet</summary>
        public const string CfRightWaySet = "10009";

        /// <summary>ReqPersonalHomepageCMBC</summary>
        public const string PersonalHomepageCMBC = "10020";

        /// <summary>ReqOpenAccountCMBC</summary>
        public const string OpenAccountCMBC = "10021";

        /// <summary>ReqSignBankCMBC</summary>
        public const string SignBankCMBC = "10022";

        /// <summary>ReqUnBindBankCMBC</summary>
        public const string UnBindBankCMBC = "10023";

        /// <summary>ReqBindBankCMBC</summary>
        public const string BindBankCMBC = "10024";

        /// <summary>ReqCancelAccountCMBC</summary>
        public const string CancelAccountCMBC = "10025";

        /// <summary>ReqModifyCashInfo</summary>
        public const string ModifyCashInfo = "10026";

        /// <summary>ReqSupportBankList</summary>
        public const string SupportBankList = "5020";
    }
}
