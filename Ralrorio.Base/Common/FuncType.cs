namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 交易服务器上用户与极速交易的功能号（请求方法 -> 功能号）
    /// </summary>
    public static class FuncType
    {
        /// <summary>ReqQueryClientLevel 查询等级</summary>
        public const string FUNC_QUERY_USER_LEVEL = "6001";

        /// <summary>ReqQueryClientIntegral 查询积分</summary>
        public const string FUNC_QUERY_USER_SCORE = "6002";

        /// <summary>ReqQueryClientScoreUnfreeze 查询积分解冻</summary>
        public const string FUNC_QUERY_USER_SCORE_UNLOCK = "6003";

        /// <summary>ReqQueryUserInfo 查询个人信息</summary>
        public const string FUNC_GET_USER_INFO = "6004";

        /// <summary>ReqSpQueryAsset 资产查询</summary>
        public const string FUNC_SP_QUERY_ASSET = "6005";

        /// <summary>ReqSpQueryPosition 持仓查询</summary>
        public const string FUNC_SP_QUERY_POSITION = "6006";

        /// <summary>ReqSpFundsIn 入金</summary>
        public const string FUNC_SP_FUNDS_TRANSFER = "6007";

        /// <summary>ReqSpFundsOut 出金</summary>
        public const string FUNC_SP_FUNDS_TRANSFER_OUT = "6008";

        /// <summary>ReqSpQueryAssetTransfer 资金流水查询</summary>
        public const string FUNC_SP_QUERY_ASSET_TRANSFER = "6009";

        /// <summary>ReqSpQueryHisAssetTransfer 出入金历史</summary>
        public const string FUNC_SP_QUERY_HIS_ASSET_TRANSFER = "6010";

        /// <summary>ReqSpBuyAvailable 可买</summary>
        public const string FUNC_SP_BUY_AVAILABLE = "6011";

        /// <summary>ReqSpSellAvailable 可卖</summary>
        public const string FUNC_SP_SELL_AVAILABLE = "6012";

        /// <summary>ReqSpQueryOrder 当日委托查询</summary>
        public const string FUNC_SP_QUERY_ORDER = "6013";

        /// <summary>ReqSpQueryTrade 当日成交查询</summary>
        public const string FUNC_SP_QUERY_TRADE = "6014";

        /// <summary>ReqSpQueryHisTrade 历史成交查询</summary>
        public const string FUNC_SP_QUERY_HIS_TRADE = "6015";

        /// <summary>ReqSpQueryHisEntrust 历史委托查询</summary>
        public const string FUNC_SP_QUERY_HIS_ENTRUST = "6016";

        /// <summary>ReqSpQueryCancelOrder 未了结委托查询</summary>
        public const string FUNC_SP_QUERY_CANCEL_ORDER = "6017";

        /// <summary>ReqSpOrderWithdraw 撤单</summary>
        public const string FUNC_SP_ORDER_WITHDRAW = "6018";
    }
}
