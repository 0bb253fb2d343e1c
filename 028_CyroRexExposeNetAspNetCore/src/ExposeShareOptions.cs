using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Expose.Net.Commands.Share;
using CyroRex.Expose.Net.Subdomains;

namespace CyroRex.Expose.Net.AspNetCore;

[PublicAPI]
public sealed class ExposeShareOptions
{
    private TimeSpan[]? _reconnectIntervals;
    private DeviceId? _deviceId;

    /// <summary>
    /// Culture name used to load the culture-specific message resource.
    /// </summary>
    public string? CultureInfoName { get; set; }

    /// <summary>
    /// Indicates whether the service should attempt to connect to the server
    /// </summary>
    public bool IsEnabled { get; set; }

    /// <summary>
    /// Gets or sets the expose server metadata used to connect and authenticate against the service
    /// </summary>
    public ExposeServer Server { get; set; } = ExposeServer.Default;

    /// <summary>
    /// Gets or sets the transport that will be used to communicate with the server
    /// </summary>
    public ExposeTransportType TransportType { get; set; } = ExposeClientOptions.DefaultTransportType;

    /// <summary>
    /// Gets or sets an optional delegate that create an instance of <see cref="IExposeRouter"/>.
    /// </summary>
    public ExposeRouterFactoryDelegate? RouterFactory { get; set; }

    /// <summary>
    /// Gets or sets the client's <see cref="DeviceId"/>.
    /// This value is immutable, and so you should make sure that you pass your client's unique identifier.
    /// This should be a value that doesn't change for the user's computer, but is the same between
    /// the client and server of the connection. No two clients at the same time should have the same
    /// value for this property.
    /// </summary>
    [Obsolete("Please use DeviceIdProvider instead")]
    public DeviceId? DeviceId
    {
        get => _deviceId;
        set
        {
            _deviceId = value;
            // Setting this overwrites any DeviceIdProvider assigned earlier, and assigning
            // DeviceIdProvider afterwards overrides this value.
            DeviceIdProvider = _ => Task.FromResult(_deviceId);
        }
    }

    /// <summary>
    /// Awaited at the start of every connection attempt with the attempt's token; a null result or
    /// a missing provider marks the configuration invalid and the service waits for an option
    /// change.
    /// </summary>
    public Func<CancellationToken, Task<DeviceId?>>? DeviceIdProvider { get; set; }

    /// <summary>
    /// Gets or sets the credentials options to be used in both the API and Share services.
    /// </summary>
    public ApiCredentials? Credentials { get; set; }

    /// <summary>
    /// Gets or sets the subdomain names to be requested by the user after successfully connecting to the server.
    /// </summary>
    public SubdomainName[] Subdomains { get; set; } = Array.Empty<SubdomainName>();

    /// <summary>
    /// Gets or sets the last reconnect time interval in which the <see cref="KeepAliveInterval"/> is added until the server times out the connection. When <see langword="null"/> is set, the default reconnect intervals will be used.
    /// </summary>
    [AllowNull]
    public TimeSpan[] ReconnectIntervals
    {
        // Returns a fresh copy of the defaults each read, so changing the returned array never
        // alters the shared defaults.
        get => _reconnectIntervals ?? ExposeSocketClientOptions.DefaultReconnectIntervals.ToArray();
        set => _reconnectIntervals = value;
    }

    /// <summary>
    /// Get or set a factory delegate used to create a custom <see cref="ExposeResponseMessage"/> object used to respond if the PostAuthenticate method does not allow a connection from the server.
    /// </summary>
    public DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; set; }

    /// <summary>
    /// Gets or sets the interval at which WebSocket pings are sent by this client
    /// </summary>
    public TimeSpan KeepAliveInterval { get; set; } = ExposeSocketClientOptions.DefaultKeepAliveInterval;

    /// <summary>
    /// Gets or sets the timeout for the WebSocket connection to connect and finish the handshake with the server.
    /// </summary>
    public TimeSpan HandshakeTimeout { get; set; } = ExposeSocketClientOptions.DefaultHandshakeTimeout;

    /// <summary>
    /// Gets or sets the amount of time to be waited by the server without receiving
    /// a message or a ping before closing the connection.
    /// This timeout doesn't apply for the first message, which is always the authentication one.
    /// </summary>
    public TimeSpan ServerTimeout { get; set; } = ExposeSocketClientOptions.DefaultServerTimeout;

    /// <summary>
    /// Gets or sets the amount of time the driver should wait, after a close initiation is sent,
    /// for a close response before closing the connection with the transport.
    /// </summary>
    public TimeSpan CloseTimeout { get; set; } = ExposeSocketClientOptions.DefaultCloseTimeout;

    /// <summary>
    /// Gets or sets the proxy to be used when connecting to a server
    /// </summary>
    public IWebProxy? Proxy { get; set; }

    /// <summary>
    /// Creates <see cref="ShareCommandOptions"/> based on this object values
    /// </summary>
    /// <returns><see cref="ShareCommandOptions"/></returns>
    public ShareCommandOptions ToShareCommandOptions ()
    {
        // Subdomains, RouterFactory and the device id provider are not carried over; the router is
        // created separately and device ids are checked before the command starts.
        return new ShareCommandOptions {
            Url = Server.Url,
            TransportType = TransportType,
            CultureInfoName = CultureInfoName,
            Credentials = Credentials,
            ReconnectIntervals = ReconnectIntervals,
            KeepAliveInterval = KeepAliveInterval,
            HandshakeTimeout = HandshakeTimeout,
            ServerTimeout = ServerTimeout,
            CloseTimeout = CloseTimeout,
            DenyResponseMessageFactory = DenyResponseMessageFactory,
            Proxy = Proxy,
        };
    }
}
