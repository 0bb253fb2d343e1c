/*
 * Collects the client's settings and splits them into two internal option objects.
 * GetExposeSocketClientOptions copies the server URL, credentials, proxy and all seven socket
 * settings, while GetExposeProxyManagerOptions copies only the URL, deny-response factory and
 * proxy. Nullable backing fields let ServerUrl and CultureInfoName fall back to a default when
 * unset or set to null. Socket, KeepAlive and RequestTimeout are get-only instances created with
 * the options object, so callers change them in place rather than replacing them.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;

namespace CyroRex.Expose.Net;

public sealed class ExposeClientOptions
{
    public static readonly Uri DefaultServerUrl = new Uri("https://server.example", UriKind.Absolute);

    public static readonly ExposeTransportType DefaultTransportType = ExposeTransportType.WebSocket;

    private Uri? _serverUrl;

    private string? _cultureInfoName;

    public Uri ServerUrl
    {
        // Reading never yields null: an unset URL, or one reset by assigning null (allowed by
        // AllowNull), returns DefaultServerUrl.
        get => _serverUrl ?? DefaultServerUrl;
        [param: AllowNull]
        set => _serverUrl = value;
    }

    public string CultureInfoName
    {
        // The fallback is read on every get, so an unset value follows later changes to
        // CultureInfo.CurrentUICulture.
        get => _cultureInfoName ?? CultureInfo.CurrentUICulture.Name;
        [param: AllowNull]
        set => _cultureInfoName = value;
    }

    public ExposeTransportType TransportType { get; set; } = DefaultTransportType;

    public ApiCredentials? Credentials { get; set; }

    public ExposeClientSocketOptions Socket { get; } = new ExposeClientSocketOptions();

    public ExposeClientKeepAliveOptions KeepAlive { get; } = new ExposeClientKeepAliveOptions();

    public IWebProxy? Proxy { get; set; }

    public ExposeClientRequestTimeoutOptions RequestTimeout { get; } = new ExposeClientRequestTimeoutOptions();

    internal ExposeSocketClientOptions GetExposeSocketClientOptions()
    {
        // Each call builds a new object, so later edits to these options do not reach socket
        // options that were already created; the ReconnectIntervals getter may also hand out a
        // fresh default array here.
        return new ExposeSocketClientOptions
        {
            Url = ServerUrl,
            Credentials = Credentials,
            Reconnect = Socket.Reconnect,
            ReconnectIntervals = Socket.ReconnectIntervals,
            KeepAliveInterval = Socket.KeepAliveInterval,
            HandshakeTimeout = Socket.HandshakeTimeout,
            ServerTimeout = Socket.ServerTimeout,
            CloseTimeout = Socket.CloseTimeout,
            DenyResponseMessageFactory = Socket.DenyResponseMessageFactory,
            Proxy = Proxy,
        };
    }

    internal ExposeProxyManagerOptions GetExposeProxyManagerOptions()
    {
        return new ExposeProxyManagerOptions()
        {
            Url = ServerUrl,
            DenyResponseMessageFactory = Socket.DenyResponseMessageFactory,
            Proxy = Proxy,
        };
    }
}
