using System.Net;
using System.Net.Sockets;

namespace Brirerel.Network {
    /// <summary>
    /// 提供网络功能。
    /// </summary>
    public static class NetworkUtility {

        /// <summary>
        /// 是否为 IP 地址：IPv4 须为四段点分格式，或为 IPv6 地址。
        /// </summary>
        public static bool IsIP(string text) {
            if(string.IsNullOrEmpty(text)) return false;
            IPAddress address;
            if(!IPAddress.TryParse(text, out address)) return false;
            // TryParse also accepts short forms such as "1.2"; only the full four parts count.
            if(address.AddressFamily == AddressFamily.InterNetwork) return text.Split('.').Length == 4;
            return address.AddressFamily == AddressFamily.InterNetworkV6;
        }
    }
}
