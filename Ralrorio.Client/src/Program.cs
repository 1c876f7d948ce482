/*
 * Starts the client: Main hooks two process-wide exception handlers that pass errors to WfLogger,
 * then builds the App, initializes its components and runs it. The handlers are attached first so
 * that failures during App setup are also logged.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Ralrorio.Base.Util;

namespace Ralrorio.Client
{
    static class Program
    {
        /// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Main()
        {
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            WfLogger.Error(e.Exception);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs ex)
        {
            // ExceptionObject is typed as object and may not be an Exception, in which case
            // nothing is logged.
            Exception errEx = ex.ExceptionObject as Exception;
            if (errEx != null)
            {
                WfLogger.Error(errEx);
            }
        }
    }
}
