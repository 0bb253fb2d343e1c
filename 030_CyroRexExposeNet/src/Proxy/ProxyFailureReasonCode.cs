namespace CyroRex.Expose.Net.Proxy;

/// <summary>
/// Kind of a proxy failure; JSON picks the ProxyFailureReason subtype by this code.
/// </summary>
public enum ProxyFailureReasonCode
{
    Unspecified = 0,
    Terminated = 1,
    BeginProxyError = 2,
    ServerError = 3,
    EndpointError = 4,
    EndpointServiceError = 5,
}
