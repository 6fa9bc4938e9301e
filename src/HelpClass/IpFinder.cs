/*
 * Finds the first IPv4 address of the local machine that is neither loopback nor in the
 * 169.254.x.x link-local range, and returns null when none qualifies or the lookup throws.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace HelpClass
{
    public class IpFinder
    {
        public static IPAddress GetIPAddress()
        {
            try
            {
                // An empty host name resolves the addresses of the local machine.
                IPAddress[] addresses = Dns.GetHostAddresses("");
                foreach (IPAddress address in addresses)
                {
                    // Addresses are checked in the order the lookup returns them, so on a host
                    // with several adapters the first one that qualifies is returned.
                    if (address.AddressFamily == AddressFamily.InterNetwork
                        && !IPAddress.IsLoopback(address) //不是环回地址,即它不是像127.0.0.1这样的地址.
                        && !address.ToString().StartsWith("169.254.")) //不是内部地址
                        return address;
                }
                return null;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}
