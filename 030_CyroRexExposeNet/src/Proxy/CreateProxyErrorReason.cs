namespace CyroRex.Expose.Net.Proxy;

/// <summary>
/// Why a subdomain could not be used for a new proxy.
/// </summary>
public enum CreateProxyErrorReason
{
    BadRequest = 1,
    IdentifierNotFound = 2,
    Forbidden = 3,
}
