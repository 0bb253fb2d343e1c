/*
 * Pairs the raw request text with its parsed HttpRequestMessage so that interceptors can see both
 * forms of the same request.
 */
using System.Net.Http;

namespace CyroRex.Expose.Net.Client;

internal sealed class HttpRequestInterceptorContext
{
    public HttpRequestInterceptorContext(string rawRequest, HttpRequestMessage request)
    {
        RawRequest = rawRequest;
        Request = request;
    }

    public string RawRequest { get; }
    public HttpRequestMessage Request { get; }
}
