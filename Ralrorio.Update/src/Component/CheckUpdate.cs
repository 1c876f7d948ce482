using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Ralrorio.Update.Component
{
    /// <summary>
    /// 检查更新：把服务器上的文件清单（每行 相对路径:md5）与已安装的文件比较
    /// </summary>
    public class CheckUpdate
    {
        /// <summary>
        /// 检查更新；有不同的文件时，文件清单留在 Updates 目录，启动更新程序
        /// </summary>
        /// <param name="processToEnd">更新前要结束的进程名，空串时不结束进程</param>
        /// <param name="postProcess">更新后要启动的程序，空串时不启动</param>
        /// <returns>true 需要更新（已启动更新程序），false 不需要更新</returns>
        public bool DoCheck(string processToEnd, string postProcess)
        {
            var updateFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Configs.StorageName + "\\Updates\\";
            if (!WebData.DownloadFromWeb(Configs.Url, Configs.FileName, updateFolder))
                return false;

            var downloadFile = string.Join(",", File.ReadAllLines(updateFolder + Configs.FileName)
                .Select(line => line.Split(':'))
                .Where(item => item.Length == 2 && HashHelper.ComputeMD5(Configs.GetFileFullName(item[0])) != item[1])
                .Select(item => item[0]));
            if (downloadFile == string.Empty)
                return false;

            var commandLine = "|downloadFile|" + downloadFile + "|URL|" + Configs.Url + "|destinationFolder|" + Directory.GetCurrentDirectory()
                              + "|processToEnd|" + processToEnd + "|postProcess|" + postProcess;
            //启动本程序集，即更新程序
            Process.Start(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath, "\"" + commandLine + "\"");
            return true;
        }
    }
}
