/*
 * Checks that IpFinder.GetIPAddress returns either null or an IPv4 address that is neither
 * loopback nor link-local (169.254.x.x).
 */
using System.Net;
using System.Net.Sockets;
using HelpClass;
using Xunit;

namespace UploadIV.Tests
{
    public class IpFinderTests
    {
        [Fact]
        public void FindsNoneOrAnOutwardIPv4Address()
        {
            IPAddress ip = IpFinder.GetIPAddress();
            if (ip == null) return;
            Assert.Equal(AddressFamily.InterNetwork, ip.AddressFamily);
            Assert.False(IPAddress.IsLoopback(ip));
            Assert.False(ip.ToString().StartsWith("169.254."));
        }
    }
}
