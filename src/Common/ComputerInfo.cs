/*
 * Reads local machine facts: a MAC address string, and the host and port of a URL.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace DordaVik.Common
{
    /// <summary>
    /// 本机信息
    /// </summary>
    public class ComputerInfo
    {
        /// <summary>
        /// 第一块在用网卡的 MAC 地址（如 00-1A-2B-3C-4D-5E）
        /// </summary>
        public static string GetMacAddress()
        {
            try
            {
                // Only non-loopback adapters with a 6-byte address qualify, and sorting on the Up
                // flag puts running adapters first. Bytes 00 1A 2B 3C 4D 5E become
                // 00-1A-2B-3C-4D-5E. No adapter, or any exception, gives an empty string.
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6)
                    .OrderByDescending(n => n.OperationalStatus == OperationalStatus.Up)
                    .FirstOrDefault();
                if (nic == null) return "";
                return string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 从 URL 中取出主机与端口
        /// </summary>
        public void ExtractIpAndPort(string url, out string ip, out string port)
        {
            ip = "";
            port = "";
            Uri uri;
            if (Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                ip = uri.Host;
                port = uri.Port.ToString();
            }
        }
    }
}
