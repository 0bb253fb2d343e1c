/*
 * Gives an interceptor read-only access to a ProxyRequest's identifier, request and message,
 * copied once when the context is built.
 */
using System.Net.Http;
using CommunityToolkit.Diagnostics;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net;

internal sealed class ProxyRequestInterceptorContext
{
    public ProxyRequestInterceptorContext(ProxyRequest proxyRequest)
    {
        // A null request throws here instead of failing on a later property read.
        Guard.IsNotNull(proxyRequest);

        Id = proxyRequest.Id;
        Request = proxyRequest.Request;
        RequestMessage = proxyRequest.RequestMessage;
    }

    public ProxyRequestId Id { get; }

    public HttpRequest Request { get; }

    public HttpRequestMessage RequestMessage { get; }
}
