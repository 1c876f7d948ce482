/*
 * Computes a machine fingerprint once per process and returns the cached text on later calls. The
 * machine name, processor count, OS version string and the ManageCode adapter address are joined
 * with "|", encoded as UTF-8 and hashed with MD5, giving 32 uppercase hex characters.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 本机指纹：由机器名、处理器数、操作系统与网卡物理地址算出，首次计算后缓存
    /// </summary>
    public static class FingerInfo
    {
        private static readonly object Locker = new object();

        private static string _value;

        public static string Value()
        {
            // The lock makes concurrent first calls compute the value only once; later calls still
            // take the lock but only read the field.
            lock (Locker)
            {
                if (_value == null)
                {
                    string source = string.Join("|", Environment.MachineName, Environment.ProcessorCount, Environment.OSVersion.VersionString, EnvironmentUtil.ManageCode);
                    using (MD5 md5 = MD5.Create())
                    {
                        _value = string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(source)).Select(b => b.ToString("X2")));
                    }
                }
                return _value;
            }
        }
    }
}
