/*
 * Connects to a SignalR hub at the configured base URL plus "/hubs/main" over WebSockets only, and
 * relays the server's three proxy notifications into a TunnelEndpointMessageProcessor. The
 * constructor builds the chain: the hub connection, a TunnelExposeClient back-reference, a message
 * handler and a processor. Each incoming hub call becomes a queue entry that carries the shared
 * termination token and TryTerminate as its stop callback. Replies (complete or fail) flow back
 * through TunnelExposeClient into hub invocations on the same connection. Callers attach the
 * lifecycle events, start with ConnectAsync, authenticate over the live connection, and finish
 * with DisposeAsync, which cancels the token before tearing down the handlers and the connection.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net;

#pragma warning disable CA1001 // Types that own disposable fields should be disposable
/// <summary>
/// Only IAsyncDisposable is implemented, so the owned token source, subscriptions and connection
/// are released solely through DisposeAsync.
/// </summary>
internal sealed class ExposeSocketClient : IAsyncDisposable
#pragma warning restore CA1001 // Types that own disposable fields should be disposable
{
    #region Construction

    /// <summary>
    /// Wiring order matters: the processor must exist before the hub handlers are registered,
    /// because any hub call enqueues into it.
    /// </summary>
    public ExposeSocketClient(
        HubAccessTokenProviderDelegate hubAccessTokenProvider,
        TunnelEndpointProxyRequestProcessor requestProcessor,
        ExposeSocketClientOptions options,
        ILoggerFactory loggerFactory)
    {
        // Each Guard throws ArgumentNullException on null, so a half-built client is never
        // returned.
        Guard.IsNotNull(hubAccessTokenProvider);
        Guard.IsNotNull(requestProcessor);
        Guard.IsNotNull(options);
        Guard.IsNotNull(loggerFactory);

        AccessTokenProvider = hubAccessTokenProvider;
        RequestProcessor = requestProcessor;

        Logger = loggerFactory.CreateLogger<ExposeSocketClient>();

        // A single token is created for the client's lifetime and captured by every queue entry;
        // DisposeAsync cancels it to signal all queued work at once.
        _terminationTokenSource = new CancellationTokenSource();
        TerminationToken = _terminationTokenSource.Token;

        var messageHandlerLogger = loggerFactory.CreateLogger<TunnelEndpointMessageHandler>();
        // The handler gets a back-reference to this client whose calls go through HubConnection,
        // which is only assigned further down, so nothing may reply through it before the
        // constructor returns.
        var tunnelEndpointMessageHandler = new TunnelEndpointMessageHandler(new TunnelExposeClient(this), messageHandlerLogger);

        var messageProcessorLogger = loggerFactory.CreateLogger<TunnelEndpointMessageProcessor>();
        _tunnelEndpointMessageProcessor = new TunnelEndpointMessageProcessor(tunnelEndpointMessageHandler, requestProcessor, messageProcessorLogger);

        // Trimming trailing slashes avoids a double slash: a base ".../api/" becomes ".../api" and
        // then ".../api/hubs/main".
        var baseUrl = options.Url.OriginalString.TrimEnd('/');
        var url = baseUrl + "/hubs/main";
        HubConnection = CreateHubConnection(url, hubAccessTokenProvider, options, loggerFactory);

        // The hub method names must match what the server invokes; the returned registrations are
        // kept so DisposeAsync can remove the handlers.
        _beginProxySubscription = HubConnection.On<TunnelEndpointBeginProxyRequest2>("BeginProxy2Async", OnBeginProxy2Async);
        _cancelProxySubscription = HubConnection.On<TunnelEndpointCancelProxyRequest>("CancelProxyAsync", OnCancelProxyAsync);
        _notifyConnectionClosingSubscription = HubConnection.On<TunnelEndpointServerConnectionClosingNotification>("NotifyConnectionClosingAsync", OnNotifyConnectionClosingAsync);
    }

    private static IExposeHubConnection CreateHubConnection(
        string url,
        HubAccessTokenProviderDelegate accessTokenProvider,
        ExposeSocketClientOptions options,
        ILoggerFactory loggerFactory)
    {
        // The SignalR client's own logs are routed to the caller's factory; the minimum level is
        // set to Trace here so the caller's factory does its own filtering.
        var hubConnection = new HubConnectionBuilder()
            .ConfigureLogging(logging =>
            {
                logging.ClearProviders();
                logging.AddProvider(new ForwardingLoggerProvider(loggerFactory));
                logging.SetMinimumLevel(LogLevel.Trace);
            })
            .WithUrl(url, opts =>
            {
                // The delegate is invoked by SignalR whenever it needs a token for a connection
                // attempt, so reconnects can get a fresh token.
                opts.AccessTokenProvider = async () => await accessTokenProvider().ConfigureAwait(false);
                // This sets the keep-alive of the underlying WebSocket, separate from the
                // SignalR-level ping set on the connection below.
                opts.WebSocketConfiguration = webSocketOptions =>
                {
                    webSocketOptions.KeepAliveInterval = options.KeepAliveInterval;
                };
                // Skipping negotiation is accepted by SignalR only when WebSockets is the sole
                // transport, which is why the next line restricts transports.
                opts.SkipNegotiation = true;
                opts.Transports = Microsoft.AspNetCore.Http.Connections.HttpTransportType.WebSockets;
                opts.CloseTimeout = options.CloseTimeout;
                opts.Proxy = options.Proxy;
            })
            .AddNewtonsoftJsonProtocol(opts =>
            {
                // Payload serialization is adjusted by a shared helper so hub DTOs use the same
                // JSON settings as the rest of the API layer.
                HttpApiAbstractionsJsonSerializerSettingsExtensions.ConfigureSignalrDefaults(opts.PayloadSerializerSettings);
            })
            .WithAutomaticReconnect(new ExposeSocketRetryPolicy(options.Reconnect, options.ReconnectIntervals))
            .Build();
        // This is the SignalR ping interval; it should stay well below the server's timeout or the
        // server may drop an idle client.
        hubConnection.KeepAliveInterval = options.KeepAliveInterval;

        // HandshakeTimeout and ServerTimeout are set through the wrapper after Build, so they
        // apply before StartAsync.
        IExposeHubConnection exposeHubConnection = new DefaultHubConnection(hubConnection);
        exposeHubConnection.HandshakeTimeout = options.HandshakeTimeout;
        exposeHubConnection.ServerTimeout = options.ServerTimeout;
        return exposeHubConnection;
    }

    #endregion

    #region Events

    /// <summary>
    /// The events forward add and remove straight to the hub connection, so handlers run on
    /// SignalR's callbacks and their tasks are awaited there.
    /// </summary>
    public event Func<Exception?, Task> Closed
    {
        add => HubConnection.Closed += value;
        remove => HubConnection.Closed -= value;
    }

    public event Func<Exception?, Task> Reconnecting
    {
        add => HubConnection.Reconnecting += value;
        remove => HubConnection.Reconnecting -= value;
    }

    public event Func<string?, Task> Reconnected
    {
        add => HubConnection.Reconnected += value;
        remove => HubConnection.Reconnected -= value;
    }

    #endregion

    #region Properties

    private HubAccessTokenProviderDelegate AccessTokenProvider { get; }

    internal TunnelEndpointProxyRequestProcessor RequestProcessor { get; }

    private IExposeHubConnection HubConnection { get; }

    private CancellationToken TerminationToken { get; }

    private ILogger Logger { get; }

    #endregion

    #region Invocables

    public Task<AuthenticateResponseDto> AuthenticateAsync(AuthenticateRequestDto request, CancellationToken cancellationToken = default)
    {
        // The server's response is deserialized into AuthenticateResponseDto; a hub error or
        // cancellation surfaces as an exception from the returned task.
        return HubConnection.InvokeAsync<AuthenticateResponseDto>("AuthenticateAsync", request, cancellationToken);
    }

    public async Task<string?> ConnectAsync(CancellationToken cancellationToken = default)
    {
        // ConnectionId is read only after StartAsync completes, since before that the connection
        // has no id; it can change after a reconnect.
        await HubConnection.StartAsync(cancellationToken).ConfigureAwait(false);
        return HubConnection.ConnectionId;
    }

    #endregion

    #region Tasks

    /// <summary>
    /// Stopping runs on the thread pool without being awaited, so a queue entry can request
    /// termination without blocking on shutdown; a failed stop is logged as a warning rather than
    /// thrown.
    /// </summary>
    private void TryTerminate()
    {
        _ = Task.Run(async () =>
        {
            try
            {
                await HubConnection.StopAsync();
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, "Failed to stop hub connection");
            }
        });
    }

    #endregion

    #region Subscribables

    /// <summary>
    /// Each handler only enqueues and returns a completed task, so proxy work never holds up
    /// SignalR's receive loop and the processor decides execution order.
    /// </summary>
    private Task OnBeginProxy2Async(TunnelEndpointBeginProxyRequest2 request)
    {
        var queueEntry = new TunnelEndpointMessageQueueEntry(new TunnelEndpointBeginProxy2EndpointMessage(request), TerminationToken, TryTerminate);
        _tunnelEndpointMessageProcessor.Enqueue(queueEntry);
        return Task.CompletedTask;
    }

    private Task OnCancelProxyAsync(TunnelEndpointCancelProxyRequest request)
    {
        var queueEntry = new TunnelEndpointMessageQueueEntry(new TunnelEndpointCancelProxyEndpointMessage(request), TerminationToken, TryTerminate);
        _tunnelEndpointMessageProcessor.Enqueue(queueEntry);
        return Task.CompletedTask;
    }

    private Task OnNotifyConnectionClosingAsync(TunnelEndpointServerConnectionClosingNotification notification)
    {
        var queueEntry = new TunnelEndpointMessageQueueEntry(new TunnelEndpointServerConnectionClosingMessage(notification), TerminationToken, TryTerminate);
        _tunnelEndpointMessageProcessor.Enqueue(queueEntry);
        return Task.CompletedTask;
    }

    #endregion

    #region Tunneling

    /// <summary>
    /// Adapter exposing only the completion and failure calls of the outer client to the message
    /// handler, keeping the hub connection itself private.
    /// </summary>
    internal class TunnelExposeClient : ITunnelExposeClient
    {
        public TunnelExposeClient(ExposeSocketClient client)
        {
            _client = client;
        }

        public Task CompleteProxyAsync(CompleteProxyRequestDto request, CancellationToken cancellationToken = default)
        {
            return _client.CompleteProxyAsync(request, cancellationToken);
        }

        public Task FailProxyAsync(FailProxyRequestDto request, CancellationToken cancellationToken = default)
        {
            return _client.FailProxyAsync(request, cancellationToken);
        }

        ExposeSocketClient _client;
    }

    /// <summary>
    /// The hub method is "CompleteProxy2Async", matching the "BeginProxy2Async" requests it
    /// answers.
    /// </summary>
    private Task CompleteProxyAsync(CompleteProxyRequestDto request, CancellationToken cancellationToken = default)
    {
        return HubConnection.InvokeAsync("CompleteProxy2Async", request, cancellationToken);
    }

    private Task FailProxyAsync(FailProxyRequestDto request, CancellationToken cancellationToken = default)
    {
        return HubConnection.InvokeAsync("FailProxyAsync", request, cancellationToken);
    }

    #endregion

    #region Resources

    /// <summary>
    /// Cancelling first lets queued and running entries see the termination token before their
    /// handlers are removed and the connection is disposed.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        try
        {
            _terminationTokenSource.Cancel();
        }
        catch (ObjectDisposedException)
        {
            _terminationTokenSource.Dispose();
        }

        // Subscriptions are removed one after another so no new hub calls reach the processor
        // while the connection shuts down.
        await DisposeAsync(_beginProxySubscription);
        await DisposeAsync(_cancelProxySubscription);
        await DisposeAsync(_notifyConnectionClosingSubscription);
        await HubConnection.DisposeAsync();
    }

    /// <summary>
    /// Prefers asynchronous disposal when the resource offers it, otherwise falls back to Dispose.
    /// </summary>
    internal static async ValueTask DisposeAsync(IDisposable resource)
    {
        if (resource is IAsyncDisposable asyncDisposable)
        {
            await asyncDisposable.DisposeAsync();
        }
        else
        {
            resource.Dispose();
        }
    }

    #endregion

    #region Fields

    private readonly CancellationTokenSource _terminationTokenSource;
    private readonly TunnelEndpointMessageProcessor _tunnelEndpointMessageProcessor;
    private readonly IDisposable _beginProxySubscription;
    private readonly IDisposable _cancelProxySubscription;
    private readonly IDisposable _notifyConnectionClosingSubscription;

    #endregion
}
