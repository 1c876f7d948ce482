using System;
using System.Windows.Forms;

namespace Ralrorio.Update
{
    internal static class Program
    {
        //更新程序由 CheckUpdate 带着 | 分隔的命令行启动，见 DownloadForm.UnpackCommandLine
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new DownloadForm());
        }
    }
}
