using System;
using System.Threading;
using App.RegistrationSync;

namespace Storage;

/// <summary>
/// One session with a cash register's storage device: the state kept between sessions and a token
/// that is cancelled when the caller cancels or when the session is disposed (replaced by a newer
/// one).
/// </summary>
internal sealed class DeviceSession : IDisposable
{
    private readonly CancellationTokenSource abort;

    public DeviceSession(SessionStorage storage, CancellationToken cancellationToken)
    {
        Storage = storage ?? throw new ArgumentNullException(nameof(storage));
        abort = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        AbortToken = abort.Token;
    }

    public SessionStorage Storage { get; }

    public EntryStore IndexTable => Storage.IndexTable ?? throw new InvalidOperationException("The index table is not loaded.");

    public CancellationToken AbortToken { get; }

    public void Dispose()
    {
        try
        {
            abort.Cancel();
        }
        catch (ObjectDisposedException)
        {
        }

        abort.Dispose();
    }
}
