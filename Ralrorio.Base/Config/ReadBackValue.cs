/*
 * Upper-case field names for reading rows of the graded-fund order query reply; each constant's
 * value is its own name.
 */
namespace Ralrorio.Base.Config
{
    /// <summary>
    /// 分级基金委托查询（ReqCfSubrogation）应答的字段名
    /// </summary>
    public static class ReadBackValue
    {
        public const string LOCALSTOCKCODE = "LOCALSTOCKCODE";

        public const string NAME = "NAME";

        public const string B_NUMBER = "B_NUMBER";

        /// <summary>
        /// Differs in case from AbstractComm.F_OccurBalance ("OccurBalance"), so the two constants
        /// are different strings.
        /// </summary>
        public const string OCCUR_BALANCE = "OCCUR_BALANCE";

        public const string ACTUAL_OCCUR_TYPE = "ACTUAL_OCCUR_TYPE";

        public const string ORDER_STATE = "ORDER_STATE";

        public const string ENTRUST_NO = "ENTRUST_NO";

        public const string ARRIVE_DATE = "ARRIVE_DATE";
    }
}
