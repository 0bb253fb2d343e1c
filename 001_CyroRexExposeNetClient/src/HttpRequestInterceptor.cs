/*
 * Defines the single asynchronous hook that interceptors implement to receive a parsed request
 * together with its raw text.
 */
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net.Client;

internal abstract class HttpRequestInterceptor
{
    public abstract Task OnRequestAsync(HttpRequestInterceptorContext context, CancellationToken cancellationToken = default);
}
