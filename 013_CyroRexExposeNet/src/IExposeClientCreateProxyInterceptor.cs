namespace CyroRex.Expose.Net;

/// <summary>
/// Told when the server has accepted the proxy, that is once the tunnel is up.
/// </summary>
public interface IExposeClientCreateProxyInterceptor
{
    void ProxyCreated();
}
