/*
 * A disposable handle that runs its unsubscribe action, then the constructor's callback, then the
 * Disposed event, all on the first Dispose call. Later calls return at once.
 */
using System;

namespace CyroRex.WebSockets;

internal sealed class Subscription : IDisposable
{
    private readonly Action? _onDisposed;
    private bool _disposed;
      
    internal Subscription(Action? onDisposed = null)
    {
        _onDisposed = onDisposed;
    }  
           
    internal Action? Unsubscriber { get; set; }
    
    public event Action? Disposed;

    public void Dispose()
    {
        if (_disposed) { return; }

        Unsubscriber?.Invoke();
        _disposed = true;
        _onDisposed?.Invoke();
        Disposed?.Invoke();
    }
}
