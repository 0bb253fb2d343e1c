/*
 * Base type for steps that inspect or change a proxy request context before it is sent.
 */
namespace CyroRex.Expose.Net;

internal abstract class HttpRequestInterceptor
{
    public abstract Task OnRequestAsync(ProxyRequestInterceptorContext context, CancellationToken cancellationToken = default);
}
