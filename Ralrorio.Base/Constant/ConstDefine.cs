/*
 * Codes and display texts for graded-fund order directions and states; the codes are the strings
 * "0" to "3", so compare them as text.
 */
namespace Ralrorio.Base.Constant
{
    /// <summary>
    /// 分级基金委托的方向与状态代码
    /// </summary>
    public static class ConstDefine
    {
        /// <summary>
        /// Buy is "0" and sell is "1" here, unlike EsEntrustBs where buy is "1" and sell is "2", so
        /// the two code sets cannot be mixed.
        /// </summary>
        public const string ORDER_BUY = "0";

        public const string ORDER_SELL = "1";

        public const string ORDER_UNKNOW = "2";

        public const string ORDER_EXCEPTION = "3";
    }

    /// <summary>
    /// 分级基金委托的方向与状态文字
    /// </summary>
    public static class ConstString
    {
        public const string ICOpt_Subs = "申购";

        public const string ICOpt_Redem = "赎回";

        public const string ICOpt_Unsub = "待撤";

        public const string ICOpt_PartUnsub = "部撤";

        public const string ICOpt_AllUnsub = "已撤";

        public const string ICOpt_ExceptionString = "异常";
    }
}
