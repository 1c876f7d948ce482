/*
 * Singleton that fans out CtrlMessage objects: every handler registered with RegisterHandler
 * receives each message passed to GotMessage, in registration order.
 */
using System.Collections.Generic;
using System.Linq;
using Ralrorio.Base.Common;

namespace Ralrorio.Base.Core
{
    /// <summary>
    /// 控制消息的接收方
    /// </summary>
    public interface IMessageHandler
    {
        void HandleMessage(CtrlMessage message);
    }

    /// <summary>
    /// 控制消息中心：把收到的消息交给每个登记的接收方
    /// </summary>
    public class MessageCenter
    {
        private static readonly MessageCenter _instance = new MessageCenter();
        private readonly List<IMessageHandler> _handlers = new List<IMessageHandler>();

        public static MessageCenter Instance()
        {
            return _instance;
        }

        public void RegisterHandler(IMessageHandler handler)
        {
            lock (_handlers)
            {
                _handlers.Add(handler);
            }
        }

        public void GotMessage(CtrlMessage message)
        {
            List<IMessageHandler> handlers;
            lock (_handlers)
            {
                // Copying under the lock lets HandleMessage run without holding the lock, so a
                // handler may register another handler during dispatch; the new handler receives
                // only later messages.
                handlers = _handlers.ToList();
            }
            // A handler registered twice is called twice. An exception from one handler stops the
            // handlers after it and reaches the caller of GotMessage.
            handlers.ForEach(handler => handler.HandleMessage(message));
        }
    }
}
