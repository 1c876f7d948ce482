/*
 * Exception type that carries only a message text, for client business errors.
 */
using System;

namespace Ralrorio.Base.Common
{
    /// <summary>
    /// 客户端业务异常
    /// </summary>
    public class WfException : Exception
    {
        public WfException(string message) : base(message)
        {
        }
    }
}
