namespace Ralrorio.Base.Splash
{
    /// <summary>
    /// 闪屏管理
    /// </summary>
    public static class SplashScreenManager
    {
        /// <summary>
        /// 在独立的界面线程上打开闪屏窗口
        /// </summary>
        public static ISplashScreen CreateSplashScreen()
        {
            return new SplashScreen();
        }
    }
}
