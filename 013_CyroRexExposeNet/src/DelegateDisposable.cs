/*
 * Runs a given action on the first Dispose call and ignores later calls.
 */
namespace CyroRex.Expose.Net;

internal sealed class DelegateDisposable
    : IDisposable
{
    public static readonly DelegateDisposable Void = new(() => { });

    private readonly Action _disposedHandler;
    private bool _disposed;

    public DelegateDisposable(Action disposedHandler)
    {
        this._disposedHandler = disposedHandler ?? throw new ArgumentNullException(nameof(disposedHandler));
    }

    public void Dispose()
    {
        if (this._disposed)
        {
            return;
        }

        // The flag is set only after the handler returns, so if the handler throws, a later
        // Dispose runs it again.
        this._disposedHandler();
        this._disposed = true;
    }
}
