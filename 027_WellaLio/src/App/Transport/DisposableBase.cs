using System;

namespace App.Transport;

/// <summary>
/// Base of the disposable transports: Dispose runs the subclass's Dispose(true) once per call and
/// skips finalization.
/// </summary>
internal abstract class DisposableBase : IDisposable
{
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
}
