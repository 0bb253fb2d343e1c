/*
 * Runs an asynchronous callback on every outgoing request in an HttpClient pipeline before passing
 * it to the inner handler.
 */
using System.Net.Http;

namespace CyroRex.Expose.Net;

internal class InterceptingDelegatingHandler : DelegatingHandler
{
    private readonly Func<HttpRequestMessage, CancellationToken, Task> _asyncInterceptor;

    internal InterceptingDelegatingHandler(Func<HttpRequestMessage, CancellationToken, Task> asyncInterceptor)
    {
        _asyncInterceptor = asyncInterceptor;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        // The callback is awaited first so it can change headers or content; if it throws, the
        // request is never sent.
        await _asyncInterceptor(request, cancellationToken).ConfigureAwait(false);
        return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
    }
}
