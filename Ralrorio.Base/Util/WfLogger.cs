/*
 * Appends timestamped, leveled lines to a per-day file in the Log folder of the app storage
 * directory. Every public method calls Write, which formats the entry outside the lock. Then,
 * under one process-wide lock, Write resolves today's path, makes sure the folder exists and
 * appends the line. An exception passed as the message is expanded by WfUtil into its whole
 * inner-exception chain with stack traces.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 日志：按日写入应用程序存储目录下 Log 目录中的文件
    /// </summary>
    public static class WfLogger
    {
        private static readonly object Locker = new object();

        /// <summary>
        /// 当日日志文件的路径
        /// </summary>
        public static string LogFile
        {
            // Evaluated on every access, so a process running past midnight moves to the new day's
            // file; each access also creates the storage folder through GetAppStoragePath.
            get { return Path.Combine(CommonUtil.GetAppStoragePath(), "Log", DateTime.Now.ToString("yyyyMMdd") + ".log"); }
        }

        public static void Info(object message)
        {
            Write("INFO", message);
        }

        public static void Warn(object message)
        {
            Write("WARN", message);
        }

        /// <summary>
        /// 警告
        /// </summary>
        /// <param name="message">内容</param>
        /// <param name="isTrace">是否同时输出到调试跟踪</param>
        public static void Warn(string message, bool isTrace)
        {
            Write("WARN", message);
            if (isTrace)
            {
                // Sent to the registered trace listeners after the line has been written to the
                // file.
                Trace.WriteLine(message);
            }
        }

        public static void Error(object message)
        {
            Write("ERROR", message);
        }

        public static string GetExceptionMessage(Exception ex)
        {
            return WfUtil.GetExceptionMessage(ex);
        }

        private static void Write(string level, object message)
        {
            Exception ex = message as Exception;
            string text = ex != null ? GetExceptionMessage(ex) : Convert.ToString(message);
            // The thread name, such as "Splash", or the managed thread id when the thread has no
            // name, identifies the writer; the timestamp is local time with milliseconds.
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2} {3}{4}", DateTime.Now, Thread.CurrentThread.Name ?? Thread.CurrentThread.ManagedThreadId.ToString(), level, text, Environment.NewLine);
            // The lock keeps lines from different threads of this process from interleaving, and
            // the path is resolved inside it so the day is checked on each write.
            lock (Locker)
            {
                string file = LogFile;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, line);
            }
        }
    }
}
