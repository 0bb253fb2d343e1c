using System.Net.Http.Headers;

namespace CyroRex.Expose.Net.Tunneling;

/// <summary>
/// One header line of a tunnelled request or response; a header with several values travels as
/// several entries.
/// </summary>
public sealed record HttpHeader(string Name, string Value)
{
    /// <summary>
    /// True for the headers that belong on HttpContent (Content-Type, Content-Length, ...), not on
    /// the request or response message itself.
    /// </summary>
    public static bool IsContentHeader(string name) =>
        ContentHeaderNames.Contains(name);

    private static readonly HashSet<string> ContentHeaderNames = new(StringComparer.OrdinalIgnoreCase)
    {
        "Allow", "Content-Disposition", "Content-Encoding", "Content-Language", "Content-Length",
        "Content-Location", "Content-MD5", "Content-Range", "Content-Type", "Expires", "Last-Modified",
    };
}
