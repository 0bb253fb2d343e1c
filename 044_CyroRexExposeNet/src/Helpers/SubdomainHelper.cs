using CyroRex.Expose.Net.Subdomains;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net.Helpers;

public static class SubdomainHelper
{
  /// <summary>
  /// Tries to extract the subdomain of the passed request host given the specified base host.
  /// </summary>
  /// <param name="requestHost">The host as received in the HTTP request.</param>
  /// <param name="baseHost">The root host where this expose server is hosted.</param>
  /// <param name="subdomainName">The extracted subdomain, if any.</param>
  /// <returns><c>true</c> if the subdomain component was properly extracted, <c>false</c> otherwise.</returns>
  public static bool TryGetExposeSubdomain(string requestHost, string baseHost, out SubdomainName subdomainName)
  {
    Guard.IsNotNull(requestHost);
    Guard.IsNotNull(baseHost);
    
    subdomainName = default;
    
    // The leading dot requires a label boundary. With base "example.com", "a.example.com" yields
    // "a", while "aexample.com" or "example.com" itself fails.
    var baseHostSuffix = "." + baseHost;
    var hasBaseHostSuffix = requestHost.RemovePostfix(baseHostSuffix, StringComparison.OrdinalIgnoreCase, out var subdomainKey);

    if (!hasBaseHostSuffix)
      return false;

    // The remainder may still hold dots or be invalid; SubdomainName decides whether it is
    // accepted.
    return SubdomainName.TryParse(subdomainKey, out subdomainName);
  }
}
