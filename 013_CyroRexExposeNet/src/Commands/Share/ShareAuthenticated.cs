using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.Commands.Share;

/// <summary>
/// Reports that the server accepted the share of the local URL under the given subdomains.
/// </summary>
public sealed class ShareAuthenticated
{
    internal ShareAuthenticated(Uri sharedUrl, IReadOnlyList<SubdomainName> subdomains)
    {
        SharedUrl = sharedUrl;
        Subdomains = subdomains;
    }

    public Uri SharedUrl { get; }

    public IReadOnlyList<SubdomainName> Subdomains { get; }
}
