namespace CyroRex.WebSockets;

/// <summary>
/// Represents a disposable unit that executes an action when <see cref="Dispose"/> is called.
/// </summary>
/// <remarks>
/// <para>
/// This object isn't meant to be thread-safe.
/// </para>
/// </remarks>
internal class ActionDisposable : IDisposable
{
    private readonly Action _disposedHandler;
    private bool _disposed;
    public ActionDisposable(Action disposedHandler)
    {
        _disposedHandler = disposedHandler ?? throw new ArgumentNullException(nameof(disposedHandler));
    }
    /// <summary>
    /// Invokes the given action.
    /// </summary>
    public void Dispose()
    {
        // Repeated calls do nothing once the handler has completed.
        if (_disposed)
        {
            return;
        }
        // The flag is set only after the handler returns, so a handler that throws leaves this
        // instance undisposed and a later Dispose runs the handler again.
        _disposedHandler();
        _disposed = true;
    }
    /// <summary>
    /// Gets a disposable object that does nothing.
    /// </summary>
    public static readonly ActionDisposable Void = new(() => { });
}
