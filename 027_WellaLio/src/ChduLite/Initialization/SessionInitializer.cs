/*
 * Tracks whether a serial session is set up and performs the setup by connecting the transport,
 * then sending one command until it succeeds or the attempts run out. A transport change to
 * NotConnected clears the initialized flag, so the session can be set up again. The handler stays
 * subscribed from construction until Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using App.Transport;
using CyroRex.ChduLite;
using CyroRex.ChduLite.Exceptions;
using Protocol;

namespace ChduLite.Initialization;

internal sealed class SessionInitializer : InitializerBase, IDisposable
{
    /// <summary>
    /// This counts every attempt, including the first, so with 2 a CommandFailedException is
    /// retried once.
    /// </summary>
    public const int MaxAttempts = 2;

    private readonly SerialPortHandle transport;
    private bool isInitialized;
    private bool isInitializing;
    private bool disposed;

    public SessionInitializer(SerialPortHandle transport)
    {
        this.transport = transport ?? throw new ArgumentNullException(nameof(transport));

        //handle disconnect situation
        ((ConnectionEventSource)this.transport).StateChanged += OnTransportStateChanged;
    }

    private void OnTransportStateChanged(object? sender, StateChange stateChange)
    {
        //If transport was disconnected set flag to false
        if (stateChange.NewState == ChduLiteTransportState.NotConnected)
        {
            IsInitialized = false;
        }
    }


    public bool IsInitialized
    {
        get { return isInitialized; }
        private set { isInitialized = value; }
    }

    public bool IsInitializing
    {
        get { return isInitializing; }
        private set { isInitializing = value; }
    }

    /// <summary>
    /// True only when no setup has finished and none is running, for example after a disconnect
    /// reset the flag.
    /// </summary>
    public bool IsInitializationPending => !IsInitialized && !IsInitializing;

    public async Task InitializeAsync(IRequestDispatcher dispatcher, CancellationToken cancellationToken)
    {
        try
        {
            IsInitializing = true;

            // Errors while connecting propagate unwrapped, unlike send failures.
            await ConnectionProbe.ConnectAsync(transport, cancellationToken).ConfigureAwait(false);

            var parser = new RecordResponseParser();

            for (var i = 0; i < MaxAttempts; i++)
            {
                try
                {
                    await dispatcher.SendRequest<CommandResponse>(parser, cancellationToken).ConfigureAwait(false);
                    IsInitialized = true;
                    break;
                }
                catch (CommandFailedException) when (i < MaxAttempts - 1)
                {
                    //command failed, but we are going to retry
                }
                catch (Exception ex)
                {
                    // Reached for a CommandFailedException on the last attempt (i = 1, so the
                    // filter is false) or for any other exception on any attempt.
                    throw new ChduLiteTransportException(nameof(MaxAttempts), ex);
                }
            }
        }
        finally
        {
            // Runs even when connecting or sending throws, so IsInitializing does not stay true
            // after a failure.
            IsInitializing = false;
        }
    }

    private void Dispose(bool disposing)
    {
        // The flag makes repeated Dispose calls no-ops, so the handler is removed once.
        if (!disposed)
        {
            if (disposing == true)
            {
                ((ConnectionEventSource)transport).StateChanged -= OnTransportStateChanged;
            }

            disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
