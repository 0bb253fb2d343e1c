/*
 * Keeps an ordered, lock-guarded list of request interceptors and runs them one after another
 * against a shared context. Add appends an interceptor, and AddFirst puts one ahead of all
 * existing ones. InvokeAsync awaits each interceptor in turn, so a later interceptor sees any
 * changes that earlier ones made to the context's request. Enumeration works on a copy of the list
 * taken under the lock, so adding or removing interceptors during a run does not affect that run.
 */
using CommunityToolkit.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net.Client;

internal sealed class HttpRequestInterceptors : IEnumerable<HttpRequestInterceptor>
{
    private readonly IList<HttpRequestInterceptor> _handlers = new List<HttpRequestInterceptor>();

    public void Add(HttpRequestInterceptor interceptor)
    {
        Guard.IsNotNull(interceptor, nameof(interceptor));

        lock (_handlers) _handlers.Add(interceptor);
    }

    public void AddFirst(HttpRequestInterceptor interceptor)
    {
        Guard.IsNotNull(interceptor, nameof(interceptor));

        lock (_handlers) _handlers.Insert(0, interceptor);
    }

    public bool Remove(HttpRequestInterceptor interceptor)
    {
        // Removes only the first occurrence if the same interceptor was added more than once, and
        // returns false when it is absent.
        lock (_handlers) return _handlers.Remove(interceptor);
    }

    public void Clear()
    {
        lock (_handlers) _handlers.Clear();
    }

    public async Task InvokeAsync(HttpRequestInterceptorContext context, CancellationToken cancellationToken = default)
    {
        // If one interceptor throws, the exception propagates and the interceptors after it in the
        // snapshot are not run.
        foreach (var item in this)
        {
            await item.OnRequestAsync(context, cancellationToken).ConfigureAwait(false);
        }
    }

    public IEnumerator<HttpRequestInterceptor> GetEnumerator()
    {
        lock (_handlers)
        {
            // Copies the list inside the lock and returns an enumerator over that copy, so callers
            // can iterate without holding the lock and without being affected by later changes.
            return _handlers.ToList().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
