using System;
using Ralrorio.Comm.Protocol.Wfatc;

namespace Ralrorio.Comm
{
    /// <summary>
    /// 与一个服务器站点的会话：异步连接，收发 WfMessage，连接状态以事件通知（sender 为 NetClient）
    /// </summary>
    public interface ISession
    {
        /// <summary>
        /// 连接建立后触发
        /// </summary>
        event EventHandler<NetEventArgs> Created;

        /// <summary>
        /// 连接打开后触发（在 Created 之后）
        /// </summary>
        event EventHandler<NetEventArgs> Opened;

        /// <summary>
        /// 连接断开后触发
        /// </summary>
        event EventHandler<NetEventArgs> Closed;

        /// <summary>
        /// 连接超时或连接失败（如被拒绝），没有建立连接
        /// </summary>
        event EventHandler<NetEventArgs> ConnectTimeout;

        /// <summary>
        /// 收到一条消息，e.Message 为 WfMessage
        /// </summary>
        event EventHandler<NetEventArgs> MessageReceived;

        /// <summary>
        /// 连接失败或收发出错，e.Exception 为异常
        /// </summary>
        event EventHandler<NetEventArgs> ExceptionCaught;

        bool IsConnected { get; }

        /// <summary>
        /// 开始连接，立即返回；结果以事件通知
        /// </summary>
        void Connect();

        void Close();

        void Write(WfMessage message);

        object GetAttribute(string key);

        void SetAttribute(string key, object value);
    }
}
