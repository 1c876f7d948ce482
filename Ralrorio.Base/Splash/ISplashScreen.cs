using System;

namespace Ralrorio.Base.Splash
{
    /// <summary>
    /// 启动闪屏
    /// </summary>
    public interface ISplashScreen : IDisposable
    {
        /// <summary>
        /// 闪屏上显示的加载信息
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// 设置闪屏内容：创建给定类型的控件并显示
        /// </summary>
        void SetContentObject(Type contentType);
    }
}
