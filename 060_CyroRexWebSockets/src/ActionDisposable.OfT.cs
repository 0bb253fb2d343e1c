namespace CyroRex.WebSockets;

/// <summary>
/// Represents a disposable unit that executes an action with an optional parameter when <see cref="Dispose"/>
/// is called.
/// </summary>
/// <remarks>
/// <para>
/// This object isn't meant to be thread-safe.
/// </para>
/// </remarks>
/// <typeparam name="T"> Type of the optional parameter. </typeparam>
internal class ActionDisposable<T> : IDisposable
{
    private readonly Action<T> _disposedHandler;
    private readonly T _param;
    private bool _disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActionDisposable{T}" /> class.
    /// </summary>
    /// <param name="disposedHandler"> Handler to invoke. </param>
    /// <param name="param"> Optional action parameter. </param>
    public ActionDisposable(Action<T> disposedHandler, T param)
    {
        _disposedHandler = disposedHandler ?? throw new ArgumentNullException(nameof(disposedHandler));
        // The parameter may be null or default; it is passed to the handler as is.
        _param = param;
    }
    /// <summary>
    /// Invokes the given action with the given parameter.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        // The flag is set only after the handler returns, so a handler that throws leaves this
        // instance undisposed and a later Dispose calls it again with the same parameter.
        _disposedHandler(_param);
        _disposed = true;
    }
    /// <summary>
    /// Gets a disposable object that does nothing.
    /// </summary>
    public static readonly ActionDisposable<T> Void = new(_ => { }, default!);
}
