using System;
using System.IO.Ports;

namespace App.Transport;

/// <summary>
/// An error a serial port reported on its line.
/// </summary>
internal sealed class ErrorReceivedEventArgs : EventArgs
{
    public ErrorReceivedEventArgs(SerialError errorType, string message, Exception? exception = null)
    {
        ErrorType = errorType;
        Message = message;
        Exception = exception;
    }

    public SerialError ErrorType { get; }

    /// <summary>The numeric value of <see cref="ErrorType"/>.</summary>
    public int ErrorCode => (int)ErrorType;

    public string Message { get; }

    public Exception? Exception { get; }
}
