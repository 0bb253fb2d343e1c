/*
 * Parses "host:port" text by splitting at the last colon into a URI, choosing https for port 443
 * and http for any other port.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace CyroRex.Expose.Net.Client;

public static class HttpHelper
{
    public static bool TryParseHttpHost(string host, [NotNullWhen(true)] out Uri? uri)
    {
        var indexOfGreater = host.LastIndexOf(':');
        if (indexOfGreater == -1)
        {
            uri = default;
            return false;
        }
        
        // A tail that is not an integer returns false, as does text with no colon.
        if (!int.TryParse(host[(indexOfGreater + 1)..], NumberStyles.Integer, CultureInfo.InvariantCulture, out var port))
        {
            uri = default;
            return false;
        }

        // E.g. "localhost:443" gives an https URI and "localhost:8080" gives http with port 8080.
        var scheme = port == 443 ? Uri.UriSchemeHttps : Uri.UriSchemeHttp;
        host = host[..indexOfGreater];

        var uriBuilder = new UriBuilder
        {
            Scheme = scheme,
            Host = host,
            Port = port
        };

        uri = uriBuilder.Uri;
        return true;
    }
}
