/*
 * Helpers that walk an exception's InnerException chain, either to reach its innermost cause or to
 * render every level as text for logging.
 */
using System;
using System.Text;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 异常处理工具
    /// </summary>
    public static class WfUtil
    {
        /// <summary>
        /// 取最内层的异常
        /// </summary>
        public static Exception GetMostInnerException(Exception ex)
        {
            // Only InnerException is followed, so for an AggregateException just the chain of its
            // first inner exception is walked.
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            return ex;
        }

        /// <summary>
        /// 异常及其各层内部异常的类型、消息与调用堆栈
        /// </summary>
        public static string GetExceptionMessage(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            // Outermost first: each level adds a "Type: message" line and then its stack trace; an
            // exception that was never thrown has a null StackTrace and adds only the first line.
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                sb.AppendLine(e.GetType().FullName + ": " + e.Message);
                if (e.StackTrace != null)
                {
                    sb.AppendLine(e.StackTrace);
                }
            }
            // TrimEnd drops the final newline so WfLogger can add its own line ending.
            return sb.ToString().TrimEnd();
        }
    }
}
