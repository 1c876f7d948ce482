using System;

namespace Ralrorio.Comm
{
    /// <summary>
    /// 会话事件参数
    /// </summary>
    public class NetEventArgs : EventArgs
    {
        /// <summary>
        /// 收到的消息（MessageReceived）
        /// </summary>
        public object Message { get; set; }

        /// <summary>
        /// 捕获的异常（ExceptionCaught）
        /// </summary>
        public Exception Exception { get; set; }
    }
}
