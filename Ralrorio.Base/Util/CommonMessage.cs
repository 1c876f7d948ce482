namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 登录窗口收到的通知（值即登录视图模型发出的 LoginCorrect、CreateIdentifyingCode）
    /// </summary>
    public static class CommonMessage
    {
        /// <summary>
        /// 登录成功，关闭登录窗口
        /// </summary>
        public const string FocusClearAccount = "loginCorrect";

        /// <summary>
        /// 登录失败，重画验证码
        /// </summary>
        public const string Close = "createIdentifyingCode";
    }
}
