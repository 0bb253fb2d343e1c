/*
 * Holds the settings that ExposeSocketClient reads when building its hub connection: server URL,
 * reconnect policy inputs, keep-alive and timeouts, plus credentials, a deny-response factory and
 * an optional web proxy. Each setting starts from a static default.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net;

public sealed class ExposeSocketClientOptions
{
    public static readonly Uri DefaultUrl = ExposeServer.Default.Url;

    public static readonly bool DefaultReconnect = true;

    /// <summary>
    /// The default schedule waits 1, 3 and then 5 seconds; the retry policy repeats the last value
    /// for later attempts.
    /// </summary>
    public static readonly ImmutableArray<TimeSpan> DefaultReconnectIntervals = new[]
    {
        TimeSpan.FromSeconds(1),
        TimeSpan.FromSeconds(3),
        TimeSpan.FromSeconds(5)
    }.ToImmutableArray();

    public static readonly TimeSpan DefaultHandshakeTimeout = TimeSpan.FromSeconds(15);

    public static readonly TimeSpan DefaultServerTimeout = TimeSpan.FromSeconds(60);

    public static readonly TimeSpan DefaultCloseTimeout = TimeSpan.FromSeconds(5);

    public static readonly TimeSpan DefaultKeepAliveInterval = TimeSpan.FromSeconds(15);

    private Uri _url = DefaultUrl;
    /// <summary>
    /// Each instance copies the defaults into its own array, so changing an element here never
    /// alters DefaultReconnectIntervals.
    /// </summary>
    private TimeSpan[] _reconnectIntervals = DefaultReconnectIntervals.ToArray();

    public Uri Url
    {
        // Setting null is allowed; the getter then falls back to DefaultUrl, so Url never returns
        // null.
        get => _url ?? DefaultUrl;
        [param: AllowNull] set => _url = value;
    }

    public ApiCredentials Credentials { get; set; }

    public bool Reconnect { get; set; } = DefaultReconnect;

    public TimeSpan[] ReconnectIntervals
    {
        get => _reconnectIntervals;
        // Null restores a fresh copy of the defaults; an empty array is kept and disables
        // reconnecting in the retry policy.
        [param: AllowNull] set => _reconnectIntervals = value ?? DefaultReconnectIntervals.ToArray();
    }

    public TimeSpan KeepAliveInterval { get; set; } = DefaultKeepAliveInterval;

    public TimeSpan HandshakeTimeout { get; set; } = DefaultHandshakeTimeout;

    public TimeSpan ServerTimeout { get; set; } = DefaultServerTimeout;

    public TimeSpan CloseTimeout { get; set; } = DefaultCloseTimeout;

    public DenyResponseMessageFactoryAsyncDelegate DenyResponseMessageFactory { get; set; }

    public IWebProxy Proxy { get; set; }
}
