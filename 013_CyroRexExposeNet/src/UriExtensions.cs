/*
 * Formats a URI's host for display or headers, leaving out the port when it is 80 or 443.
 */
namespace CyroRex.Expose.Net;

internal static class UriExtensions
{
    public static string GetHostAndPortString(this Uri uri)
    {
        var host = uri.Host;
        var port = uri.Port;
        // The check ignores the scheme: "http" on port 443 also drops the port, while port 8443
        // yields "host:8443".
        var isDefaultPort = port is 80 or 443;
        return isDefaultPort ? host : $"{host}:{port}";
    }
}
