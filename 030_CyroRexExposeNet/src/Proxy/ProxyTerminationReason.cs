namespace CyroRex.Expose.Net.Proxy;

/// <summary>
/// Why a proxied request was ended before it was answered.
/// </summary>
public enum ProxyTerminationReason
{
    Unspecified = 0,
    Cancelled = 1,
    ErrorProcessProxyRequestQueue = 2,
}
