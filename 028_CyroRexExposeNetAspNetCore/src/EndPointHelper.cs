/*
 * Turns a server binding address string into a socket EndPoint plus an https flag, accepting only
 * http and https schemes with no path base. Unix pipe addresses give a UnixDomainSocketEndPoint,
 * 'localhost' gives IPv4 loopback, a literal IP address is used as is, and any other host, such as
 * a wildcard or a host name, becomes IPv6Any on the parsed port.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Http;

namespace CyroRex.Expose.Net.AspNetCore;

internal static class EndPointHelper
{
    internal static EndPoint Parse (string address, out bool https)
    {
        BindingAddress parsedAddress = BindingAddress.Parse (address);

        https = false;
        if (parsedAddress.Scheme.Equals (Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase)) {
            https = true;
        }
        else if (!parsedAddress.Scheme.Equals (Uri.UriSchemeHttp, StringComparison.OrdinalIgnoreCase)) {
            throw new InvalidOperationException ($"Unsupported address scheme: {address}.");
        }

        if (!string.IsNullOrEmpty (parsedAddress.PathBase)) {
            throw new InvalidOperationException ("Address can not contain path.");
        }

        if (parsedAddress.IsUnixPipe) {
            return new UnixDomainSocketEndPoint (parsedAddress.UnixPipePath);
        }

        if (string.Equals (parsedAddress.Host, "localhost", StringComparison.OrdinalIgnoreCase)) {
            return new IPEndPoint (IPAddress.Loopback, parsedAddress.Port);
        }

        if (TryCreateIPEndPoint (parsedAddress, out IPEndPoint? ipEndPoint)) {
            return ipEndPoint;
        }

        return new IPEndPoint (IPAddress.IPv6Any, parsedAddress.Port);
    }


    private static bool TryCreateIPEndPoint (BindingAddress address, [NotNullWhen (true)] out IPEndPoint? endpoint)
    {
        if (!IPAddress.TryParse (address.Host, out IPAddress? ip)) {
            endpoint = null;
            return false;
        }

        endpoint = new IPEndPoint (ip, address.Port);
        return true;
    }
}
