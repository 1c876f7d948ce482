using System;
using Ralrorio.Base.Common;
using Ralrorio.Comm;

namespace Ralrorio.Quote.Core
{
    /// <summary>
    /// 行情通讯。行情协议不在本树中，客户端也不建立行情连接（CoreComm.InitQuote/InitQuoteSp 为空），
    /// 所以这里不收行情，GotTick 不会发出。
    /// </summary>
    public class QuoteComm
    {
        private static readonly QuoteComm instance = new QuoteComm();

        /// <summary>
        /// 获取唯一实例。
        /// </summary>
        public static QuoteComm Instance()
        {
            return instance;
        }

        /// <summary>
        /// 收到一笔行情时发出；第二个参数表示是否为服务器主动推送。
        /// </summary>
        public event Action<Tick, bool> GotTick;

        /// <summary>
        /// 切换行情站点。没有行情协议，会话不被使用。
        /// </summary>
        /// <param name="session">行情站点的会话</param>
        public void InitQuote(ISession session)
        {
        }

        /// <summary>
        /// 切换现货行情站点。没有行情协议，会话不被使用。
        /// </summary>
        /// <param name="session">现货行情站点的会话</param>
        public void InitQuoteSp(ISession session)
        {
        }
    }
}
