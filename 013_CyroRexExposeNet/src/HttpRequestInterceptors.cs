/*
 * Keeps an ordered list of request interceptors and runs them one after another on a context. Add,
 * AddFirst, Remove and Clear take a lock on the list, while InvokeAsync walks a snapshot taken
 * under that lock, so changes made during a run affect only later runs.
 */
using System.Collections;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net;

internal sealed class HttpRequestInterceptors : IEnumerable<HttpRequestInterceptor>
{
    private readonly IList<HttpRequestInterceptor> _handlers = new List<HttpRequestInterceptor>();

    public void Add(HttpRequestInterceptor interceptor)
    {
        Guard.IsNotNull(interceptor);

        lock (_handlers)
        {
            _handlers.Add(interceptor);
        }
    }

    public void AddFirst(HttpRequestInterceptor interceptor)
    {
        Guard.IsNotNull(interceptor);

        lock (_handlers)
        {
            // Inserting at index 0 makes this interceptor run before all those already registered.
            _handlers.Insert(0, interceptor);
        }
    }

    public bool Remove(HttpRequestInterceptor interceptor)
    {
        lock (_handlers)
        {
            return _handlers.Remove(interceptor);
        }
    }

    public void Clear()
    {
        lock (_handlers)
        {
            _handlers.Clear();
        }
    }

    public async Task InvokeAsync(ProxyRequestInterceptorContext context, CancellationToken cancellationToken = default)
    {
        // Each interceptor is awaited before the next starts; an exception stops the chain, and
        // later interceptors do not run.
        foreach (var handler in this)
        {
            await handler.OnRequestAsync(context, cancellationToken).ConfigureAwait(false);
        }
    }

    public IEnumerator<HttpRequestInterceptor> GetEnumerator()
    {
        lock (_handlers)
        {
            // The list is copied under the lock, so enumeration works on a snapshot and does not
            // fail when another thread edits the list.
            return _handlers.ToList().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
