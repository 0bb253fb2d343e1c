using System.Globalization;

namespace CyroRex.NWS4;

/// <summary>
/// The headers an NWS4 signature covers, by name (compared without case).
/// </summary>
public sealed class HttpRequestHeaders
{
    public const string Host = "Host";
    public const string XNDDate = "X-ND-Date";
    public const string XNDContentSHA256 = "X-ND-Content-SHA256";

    /// <summary>
    /// Basic ISO 8601 in UTC, e.g. 20240131T235959Z.
    /// </summary>
    public const string DateFormat = "yyyyMMdd'T'HHmmss'Z'";

    private readonly SortedDictionary<string, string> _headers = new(StringComparer.OrdinalIgnoreCase);

    public IReadOnlyDictionary<string, string> Items => _headers;

    public void Set(string name, string value) => _headers[name] = value;

    /// <summary>
    /// Sets Host from the URL, with the port when it is not the scheme's default.
    /// </summary>
    public bool TrySetHost(Uri url)
    {
        if (!url.IsAbsoluteUri)
        {
            return false;
        }

        Set(Host, url.IsDefaultPort ? url.Host : url.Host + ":" + url.Port);
        return true;
    }

    public void SetXNDDate(DateTime timestamp) =>
        Set(XNDDate, timestamp.ToUniversalTime().ToString(DateFormat, CultureInfo.InvariantCulture));

    public void SetXNDContentSHA256(string contentSHA256) => Set(XNDContentSHA256, contentSHA256);
}
