namespace Ralrorio.Expression.Controls
{
    /// <summary>
    /// 界面共用的键名常量。
    /// </summary>
    public static class XConst
    {
        /// <summary>当前用户信息中资金账号的键。</summary>
        public const string Key_FundAccount = "AccountID";
    }
}
