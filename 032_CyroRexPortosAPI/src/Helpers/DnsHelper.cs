/*
 * Resolves the machine's own host name and returns the first IPv4 address in the answer, or null
 * when the host resolves to none.
 */
using System.Net;
using System.Net.Sockets;

namespace CyroRex.Portos.API.Helpers
{
    public static class DnsHelper
    {
        public static string GetLocalIPAddress()
        {
            var hostEntry = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in hostEntry.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                    return ip.ToString();
            }

            return null;
        }
    }
}
