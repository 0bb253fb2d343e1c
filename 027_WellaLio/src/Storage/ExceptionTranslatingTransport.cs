/*
 * Wraps a serial port handle and passes every call, property and event through to it, changing
 * only how failures look. Write, read and exchange errors of the transport exception types are
 * caught by an exception filter and rethrown as new exceptions of the same kind, with a localized
 * message and the original as inner exception. The wrapper disposes the inner handle only when it
 * was created as its owner.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using App.Transport;
using ChduLite.Initialization;
using CyroRex.SerialTransport;
using localization;

namespace Storage;

class ExceptionTranslatingTransport : SerialPortHandle, ConnectionEventSource, IDisposable
{
    /// <summary>
    /// Set at construction. When false, the caller keeps ownership and the inner handle is left as
    /// it is by Dispose.
    /// </summary>
    private readonly bool ownsTransport;
    private bool m_Disposed;
    private readonly SerialPortHandle innerTransport;

    public ExceptionTranslatingTransport(SerialPortHandle innerTransport, bool ownsTransport)
    {
        // A null inner handle is rejected at once, since every member dereferences it.
        this.innerTransport = innerTransport ?? throw new ArgumentNullException(nameof(innerTransport));
        this.ownsTransport = ownsTransport;
    }

    private SerialPortHandle InnerTransport => innerTransport;

    public ConnectionStatus State => InnerTransport.State;

    public Exception? LastError => InnerTransport.LastError;

    public event EventHandler<StateChange> StateChanged
    {
        // Subscribers attach straight to the inner handle. The cast throws InvalidCastException if
        // the handle does not also implement ConnectionEventSource.
        add => ((ConnectionEventSource)InnerTransport).StateChanged += value;
        remove => ((ConnectionEventSource)InnerTransport).StateChanged -= value;
    }

    public event EventHandler<ErrorEventArgs> Error
    {
        add => ((ConnectionEventSource)InnerTransport).Error += value;
        remove => ((ConnectionEventSource)InnerTransport).Error -= value;
    }

    public async Task WriteAsync(byte[] v, CancellationToken token)
    {
        // The catch filter calls Translate before the stack unwinds. When it returns false, the
        // original exception propagates untouched.
        try
        {
            await InnerTransport.WriteAsync(v, token).ConfigureAwait(false);
        }
        catch (Exception e) when (Translate(e, out var error))
        {
            // The new exception's stack trace starts here, so the original one survives only
            // through its InnerException.
            throw error;
        }
    }

    public async Task<byte[]> ReadAsync(long n, CancellationToken token)
    {
        try
        {
            var bytes = await InnerTransport.ReadAsync(n, token).ConfigureAwait(false);
            return bytes;
        }
        catch (Exception e) when (Translate(e, out var error))
        {
            throw error;
        }
    }

    public async Task<byte[]> ExchangeAsync(byte[] v, long n, CancellationToken token)
    {
        try
        {
            var bytes = await InnerTransport.ExchangeAsync(v, n, token).ConfigureAwait(false);
            return bytes;
        }
        catch (Exception e) when (Translate(e, out var error))
        {
            throw error;
        }
    }

    /// <summary>
    /// Cases are tried top to bottom, so each cancellation-caused transport case must stay above
    /// the general case of the same type. Anything unmatched, such as a bare
    /// OperationCanceledException, returns false.
    /// </summary>
    private bool Translate(Exception source, [NotNullWhen(true)] out Exception? result)
    {
        switch (source)
        {
            // A read that failed because it was cancelled is rewrapped with the read-error
            // message, keeping the port name.
            case ReadTransportException { InnerException: OperationCanceledException } error:
            {
                result = new ReadTransportException(error.PortName, ExceptionMessage.ReadTransportError, error);
                return true;
            }
            case ReadTimeoutException error:
            {
                // With Timeout 500, the message is the ReadTimeoutWithTimeoutInfo text, then 500,
                // then the Millisecond text. With no Timeout, a fixed message is used. Timeout and
                // port name carry over.
                var message = error.Timeout is null
                    ? ExceptionMessage.ReadTimeoutWithoutTimeoutInfo
                    : $"{ExceptionMessage.ReadTimeoutWithTimeoutInfo}{error.Timeout}{ExceptionMessage.Millisecond}";

                result = new ReadTimeoutException(error.Timeout, error.PortName, message, error);
                return true;
            }
            case ReadTransportException error:
            {
                result = new ReadTransportException(error.PortName, ExceptionMessage.SystemError, error);
                return true;
            }
            case WriteTransportException { InnerException: OperationCanceledException } error:
            {
                result = new WriteTransportException(error.PortName, ExceptionMessage.WriteTransportError, error);
                return true;
            }
            case WriteTimeoutException error:
            {
                var message = error.Timeout is null
                    ? ExceptionMessage.WriteTimeoutWithoutTimeoutInfo
                    : $"{ExceptionMessage.WriteTimeoutWithTimeoutInfo}{error.Timeout}{ExceptionMessage.Millisecond}";

                result = new WriteTimeoutException(error.Timeout, error.PortName, message, error);
                return true;
            }
            case WriteTransportException error:
            {
                result = new WriteTransportException(error.PortName, ExceptionMessage.SystemError, error);
                return true;
            }
            default:
            {
                result = default;
                return false;
            }
        }
    }

    public void Open()
    {
        InnerTransport.Open();
    }

    public void Fault(Exception error)
    {
        InnerTransport.Fault(error);
    }

    protected virtual void ReleaseResources(bool disposing)
    {
        // Repeat calls return at once, so the inner handle is disposed at most once.
        if (m_Disposed)
            return;

        // Disposes only on an explicit Dispose and only when this wrapper owns the handle.
        if (disposing && ownsTransport)
            InnerTransport.Dispose();

        m_Disposed = true;
    }

    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }
}
