using System.Net;
using System.Net.Sockets;

namespace WellaLio.API.Expose
{
    public sealed partial class ExposeMiddleware
    {
        /// <summary>
        /// The private IPv4 networks the refusal message names: 10.X.X.X, 172.16.X.X to 172.31.X.X and
        /// 192.168.X.X. An IPv4 address mapped to IPv6 counts as its IPv4 form.
        /// </summary>
        private static bool IsLocalNetwork(IPAddress ip)
        {
            if (ip.IsIPv4MappedToIPv6)
            {
                ip = ip.MapToIPv4();
            }

            if (ip.AddressFamily != AddressFamily.InterNetwork)
            {
                return false;
            }

            var bytes = ip.GetAddressBytes();

            return bytes[0] == 10
                || (bytes[0] == 172 && bytes[1] >= 16 && bytes[1] <= 31)
                || (bytes[0] == 192 && bytes[1] == 168);
        }
    }
}
