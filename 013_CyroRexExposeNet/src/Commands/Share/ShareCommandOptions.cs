using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace CyroRex.Expose.Net.Commands.Share;

/// <summary>
/// Settings of one share: the server, the transport and the connection timings.
/// </summary>
public sealed class ShareCommandOptions
{
    /// <summary>
    /// Read once, when the type is initialized.
    /// </summary>
    public static readonly Uri DefaultUrl = ExposeServer.Default.Url;

    private Uri? _url;
    private TimeSpan[]? _reconnectIntervals;

    public Uri Url
    {
        // Reading never gives null: an unset or null URL falls back to the default server address.
        get => _url ?? DefaultUrl;
        // Setting null restores the default, so the getter never returns null.
        [param: AllowNull]
        set => _url = value;
    }

    public ExposeTransportType TransportType { get; set; } = ExposeClientOptions.DefaultTransportType;

    public string? CultureInfoName { get; set; }

    public ApiCredentials? Credentials { get; set; }

    public TimeSpan[] ReconnectIntervals
    {
        // When unset, each read returns a new copy of the defaults, so a caller that changes the
        // result cannot change the shared defaults.
        get => _reconnectIntervals ?? ExposeSocketClientOptions.DefaultReconnectIntervals.ToArray();
        [param: AllowNull]
        set => _reconnectIntervals = value;
    }

    public TimeSpan KeepAliveInterval { get; set; } = ExposeSocketClientOptions.DefaultKeepAliveInterval;

    public TimeSpan HandshakeTimeout { get; set; } = ExposeSocketClientOptions.DefaultHandshakeTimeout;

    public TimeSpan ServerTimeout { get; set; } = ExposeSocketClientOptions.DefaultServerTimeout;

    public TimeSpan CloseTimeout { get; set; } = ExposeSocketClientOptions.DefaultCloseTimeout;

    public DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; set; }

    public IWebProxy? Proxy { get; set; }

    /// <summary>
    /// Builds new options on each call. Url and ReconnectIntervals are read through their getters,
    /// so unset values arrive as defaults, not null.
    /// </summary>
    internal ExposeClientOptions ToExposeClientOptions()
    {
        var options = new ExposeClientOptions
        {
            ServerUrl = Url,
            CultureInfoName = CultureInfoName,
            TransportType = TransportType,
            Credentials = Credentials,
            Proxy = Proxy,
        };
        options.Socket.ReconnectIntervals = ReconnectIntervals;
        options.Socket.KeepAliveInterval = KeepAliveInterval;
        options.Socket.HandshakeTimeout = HandshakeTimeout;
        options.Socket.ServerTimeout = ServerTimeout;
        options.Socket.CloseTimeout = CloseTimeout;
        options.Socket.DenyResponseMessageFactory = DenyResponseMessageFactory;
        return options;
    }
}
