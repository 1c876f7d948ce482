/*
 * Derives a management code from the first usable network adapter's physical address; FingerInfo
 * includes it in the machine fingerprint.
 */
using System.Linq;
using System.Net.NetworkInformation;

namespace Ralrorio.Base.Util
{
    /// <summary>
    /// 运行环境信息
    /// </summary>
    public static class EnvironmentUtil
    {
        /// <summary>
        /// 管理码：本机第一块非回环网卡的物理地址，没有网卡时为空串
        /// </summary>
        public static string ManageCode
        {
            get
            {
                // Loopback adapters and adapters with an empty physical address are skipped, and
                // the first remaining adapter in the order the system lists them is used.
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                // PhysicalAddress.ToString gives uppercase hex digits without separators, so a
                // six-byte address becomes twelve characters.
                return nic == null ? string.Empty : nic.GetPhysicalAddress().ToString();
            }
        }
    }
}
