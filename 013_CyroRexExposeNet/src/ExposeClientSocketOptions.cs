/*
 * Holds the public socket settings, each starting from the matching default on
 * ExposeSocketClientOptions; ExposeClientOptions copies every one of them into its internal socket
 * options.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace CyroRex.Expose.Net;

public sealed class ExposeClientSocketOptions
{
    /// <summary>
    /// Null means unset, in which case the getter serves the defaults.
    /// </summary>
    private TimeSpan[]? _reconnectIntervals;

    public bool Reconnect { get; set; } = ExposeSocketClientOptions.DefaultReconnect;

    public TimeSpan[] ReconnectIntervals
    {
        // ToArray gives each read of the default its own array, so a caller editing it cannot
        // change DefaultReconnectIntervals; an array that was assigned is returned as that same
        // instance.
        get => _reconnectIntervals ?? ExposeSocketClientOptions.DefaultReconnectIntervals.ToArray();
        [param: AllowNull]
        set => _reconnectIntervals = value;
    }

    public TimeSpan KeepAliveInterval { get; set; } = ExposeSocketClientOptions.DefaultKeepAliveInterval;

    public TimeSpan HandshakeTimeout { get; set; } = ExposeSocketClientOptions.DefaultHandshakeTimeout;

    public TimeSpan ServerTimeout { get; set; } = ExposeSocketClientOptions.DefaultServerTimeout;

    public TimeSpan CloseTimeout { get; set; } = ExposeSocketClientOptions.DefaultCloseTimeout;

    public DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; set; }
}
