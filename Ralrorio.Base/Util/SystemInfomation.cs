/*
 * Holds one shared instance that reports the operating system version string.
 */
using System;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 系统信息
    /// </summary>
    public class SystemInfomation
    {
        /// <summary>
        /// Created when the class is first used, so every GetInstance call returns the same object.
        /// </summary>
        private static readonly SystemInfomation Instance = new SystemInfomation();

        public static SystemInfomation GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// 操作系统版本
        /// </summary>
        public string GetOSVersion()
        {
            return Environment.OSVersion.VersionString;
        }
    }
}
