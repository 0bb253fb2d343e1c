/*
 * Runs one WebSocket connection with automatic reconnection, keep-alive pings and request/response
 * matching, on top of a state context whose transitions are all made while holding a lock on that
 * context. The constructor starts a single sending thread that drains an unbounded queue of send
 * requests. When a keep-alive interval is configured it also starts a ping thread. Both threads
 * block in WaitForState until a connection exists. Each connect attempt creates a fresh socket and
 * its own receiving thread, which feeds message awaiters and the Received event and reports errors
 * or server closes back into the reconnect path. State transitions come back through
 * OnStateContextStateChanged, which raises the public StateChanged, Reconnecting and Disconnected
 * events. Dispose cancels the shared termination token, which ends every loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using CyroRex.WebSockets.Helpers;
using SynchronizationContext = System.Threading.SynchronizationContext;
using Timer = CyroRex.WebSockets.Timer;

namespace CyroRex.WebSockets;

/// <inheritdoc cref="IWebSocketClient" />
/// <exception cref="ArgumentNullException">When a null value is passed to a constructor</exception>
public sealed class WebSocketClient : ITestWebSocketClient
{
    /// <summary>
    /// Lock object used only by Dispose, so concurrent Dispose calls run one after another and the
    /// second sees _disposed already set.
    /// </summary>
    private readonly object _disposeSyncRoot;
    /// <summary>
    /// Backing list for the StateChanged event. Adding, removing and invoking all lock on the list
    /// itself, so handlers can be attached while a transition is being raised on another thread.
    /// </summary>
    private readonly IList<AsyncEventHandler<WebSocketStateChange>> _stateChangedHandlers;
    private readonly Func<IClientWebSocket> _clientWebSocketFactory;
    /// <summary>
    /// Unbounded queue of pending sends. The sending thread is its only reader, while Enqueue and
    /// SendAsync may write from any thread.
    /// </summary>
    private readonly Channel<WebSocketMessageEnqueueRequest> _sendChannel;
    private readonly WebSocketMessageAwaiters _messageAwaiters;
    private readonly Thread _sendingThread;
    /// <summary>
    /// Stays null when no keep-alive interval is configured, which is why every use goes through
    /// the null-conditional operator.
    /// </summary>
    private readonly Thread? _pingThread;
    /// <summary>
    /// Cancelled only in Dispose. Its token is linked into connects, sends, pings and event
    /// invocation, so cancelling it ends every loop and in-flight operation.
    /// </summary>
    private readonly CancellationTokenSource _terminationTokenSource;
    private readonly int _bufferSize;
    /// <summary>
    /// Holds the current connection state and is also the monitor every read-modify-transition of
    /// that state locks on.
    /// </summary>
    private readonly WebSocketClientStateContext _stateContext;
    /// <summary>
    /// Shared between the ping loop, which arms it after each ping, and StopReceivingAsync and
    /// Dispose, which reset it. Its events wake the ping loop's wait.
    /// </summary>
    private readonly Timer _pingTimer;
    /// <summary>
    /// Incremented atomically for each receiving thread so thread names are numbered: the first is
    /// suffixed #1, the next #2.
    /// </summary>
    private long _lastReceivingThreadId;
    /// <summary>
    /// Set only at the very end of Dispose and read without a lock by ThrowIfDisposed.
    /// </summary>
    private bool _disposed;


    /// <inheritdoc />
    public void Start()
    {
        // Connects in the background and returns at once. Any failure that escapes
        // ConnectOrReconnectAsync is only logged, because nobody awaits the task.
        ThrowIfDisposed();

        Task.Run(
            async () =>
            {
                try
                {
                    // These flags mark the attempt as manual and allow failures to fall through to
                    // automatic reconnection instead of being rethrown.
                    var options = new ConnectOrReconnectOptions(true, false, false);
                    await ConnectOrReconnectAsync(options, TerminationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Failed to start connection");
                }
            }
        );
    }

    /// <inheritdoc />
    public void ForceReconnect()
    {
        ThrowIfDisposed();

        Task.Run(
            async () =>
            {
                try
                {
                    // Same as Start except the last flag, which forces a new connection even when
                    // already connected or reconnecting.
                    var options = new ConnectOrReconnectOptions(true, false, true);
                    await ConnectOrReconnectAsync(options, TerminationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Failed to force reconnect");
                }
            }
        );
    }

    /// <inheritdoc />
    public async Task ConnectAsync(CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        // Links the caller's token with the termination token, so Dispose also aborts a connect
        // the caller is awaiting.
        using var abortTokenSource = CancellationTokenSource.CreateLinkedTokenSource(TerminationToken, cancellationToken);

        // The second flag makes ConnectOrReconnectAsync rethrow a failure to this caller instead
        // of starting automatic reconnection.
        var options = new ConnectOrReconnectOptions(true, true, false);
        await ConnectOrReconnectAsync(options, abortTokenSource.Token).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async Task ForceReconnectAsync(CancellationToken cancellationToken = default)
    {
        ThrowIfDisposed();

        using var abortTokenSource = CancellationTokenSource.CreateLinkedTokenSource(TerminationToken, cancellationToken);

        // All three flags set: a forced connect whose failure is rethrown to the awaiting caller.
        var options = new ConnectOrReconnectOptions(true, true, true);
        await ConnectOrReconnectAsync(options, abortTokenSource.Token).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public void Stop()
    {
        // Unlike the other public methods, Stop on a disposed client returns quietly instead of
        // throwing.
        if (_disposed)
        {
            return;
        }

        // Starts the close on the thread pool and does not wait for it.
        Task.Run(() => this.CloseAsync(TerminationToken));
    }

    /// <inheritdoc />
    public Task CloseAsync(
        WebSocketCloseStatus status, string? statusDescription,
        CancellationToken cancellationToken = default
    )
    {
        ThrowIfDisposed();

        // The token is checked only here. The private CloseAsync takes no token, so once it starts
        // the close cannot be cancelled through it.
        cancellationToken.ThrowIfCancellationRequested();

        var closeRequest = WebSocketCloseRequest.ByUser(status, statusDescription);
        return CloseAsync(closeRequest);
    }

    /// <inheritdoc />
    public event EventHandler? Disposing;

    /// <inheritdoc />
    public event EventHandler? Disposed;

    /// <inheritdoc />
    public Uri Uri { get; }

    /// <inheritdoc />
    public WebSocketState State => _stateContext.State.Value;

    /// <inheritdoc />
    public event AsyncEventHandler<WebSocketStateChange> StateChanged
    {
        // Custom accessors route subscriptions into the locked handler list instead of a
        // compiler-generated delegate field.
        add => AddStateChangedHandler(value);
        remove => RemoveStateChangedHandler(value);
    }

    /// <inheritdoc />
    public event AsyncEventHandler<ReconnectionInfo>? Reconnecting;

    /// <inheritdoc />
    public event AsyncEventHandler<DisconnectionInfo>? Disconnected;

    /// <inheritdoc />
    public event AsyncEventHandler<WebSocketMessage>? Received;

    /// <summary>
    /// Raised synchronously on the receiving thread for every incoming message, including pongs
    /// that Received may skip. The ping loop listens to it to track liveness.
    /// </summary>
    internal event EventHandler<WebSocketMessage>? Message;

    /// <inheritdoc />
    public int? ReconnectAttempt => (_stateContext.State as WebSocketReconnectingState)?.RetryAttempt;

    /// <inheritdoc />
    public bool Reconnect { get; set; }

    /// <inheritdoc />
    public IRetryPolicy ReconnectPolicy { get; set; }

    /// <inheritdoc />
    public TimeSpan ResponseTimeout { get; set; }

    /// <summary>
    /// When null, no ping thread is created.
    /// </summary>
    private TimeSpan? PingInterval { get; set; }

    private bool RaisePongReceived { get; set; }

    private CancellationToken TerminationToken { get; }

    private ILogger Logger { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="WebSocketClient" /> class.
    /// </summary>
    /// <param name="options">WebSocket client options.</param>
    /// <exception cref="ArgumentNullException">When <paramref name="options" /> is null</exception>
    public WebSocketClient(WebSocketClientOptions options)
        : this(options, NullLoggerFactory.Instance)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WebSocketClient" /> class.
    /// </summary>
    /// <param name="options">WebSocket client options.</param>
    /// <param name="logger">Destination logger.</param>
    /// <exception cref="ArgumentNullException">When <paramref name="options" /> is null</exception>
    public WebSocketClient(WebSocketClientOptions options, ILogger logger)
        : this(options, ws => ConfigureClientWebSocket(options, ws), logger)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WebSocketClient" /> class.
    /// </summary>
    /// <param name="options">WebSocket client options.</param>
    /// <param name="loggerFactory">Factory for creating internal WebSocket client component specific loggers.</param>
    /// <exception cref="ArgumentNullException">When <paramref name="options" /> is null</exception>
    public WebSocketClient(WebSocketClientOptions options, ILoggerFactory loggerFactory)
        : this(options, ws => ConfigureClientWebSocket(options, ws), loggerFactory)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WebSocketClient" /> class.
    /// </summary>
    /// <param name="options">WebSocket client options.</param>
    /// <param name="configureWebSocket">Delegate for configuring default <see cref="ClientWebSocket"/> instance.</param>
    /// <param name="loggerFactory">Factory for creating internal WebSocket client component specific loggers.</param>
    /// <exception cref="ArgumentNullException">When <paramref name="options" /> or <paramref name="configureWebSocket" /> is null</exception>
    public WebSocketClient(WebSocketClientOptions options, Action<ClientWebSocket> configureWebSocket, ILoggerFactory loggerFactory)
        : this(
            options, () => CreateDefaultClientWebSocket(options, configureWebSocket), CreateWebSocketClientLogger(loggerFactory)
        )
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WebSocketClient" /> class.
    /// </summary>
    /// <param name="options">WebSocket client options.</param>
    /// <param name="configureWebSocket">Delegate for configuring default <see cref="ClientWebSocket"/> instance.</param>
    /// <param name="logger">Destination logger.</param>
    /// <exception cref="ArgumentNullException">When <paramref name="options" /> or <paramref name="configureWebSocket" /> is null</exception>
    public WebSocketClient(WebSocketClientOptions options, Action<ClientWebSocket> configureWebSocket, ILogger logger)
        : this(options, () => CreateDefaultClientWebSocket(options, configureWebSocket), logger)
    {
    }

    /// <summary>
    /// Lets a custom IClientWebSocket factory be injected, with logging turned off.
    /// </summary>
    internal WebSocketClient(WebSocketClientOptions options, Func<IClientWebSocket> clientWebSocketFactory)
        : this(options, clientWebSocketFactory, NullLogger.Instance)
    {
    }

    /// <summary>
    /// Every public constructor ends here. The threads are created early but started only on the
    /// last lines, after all fields they read are assigned.
    /// </summary>
    internal WebSocketClient(WebSocketClientOptions options, Func<IClientWebSocket> clientWebSocketFactory, ILogger logger)
    {
        Guard.IsNotNull(options, nameof(options));
        Guard.IsNotNull(clientWebSocketFactory, nameof(clientWebSocketFactory));
        Guard.IsNotNull(logger, nameof(logger));

        _stateChangedHandlers = new List<AsyncEventHandler<WebSocketStateChange>>();
        _clientWebSocketFactory = clientWebSocketFactory ?? throw new ArgumentNullException(nameof(clientWebSocketFactory));
        Logger = logger;

        // SingleReader matches the one sending thread. SingleWriter is false because any caller
        // thread may enqueue.
        _sendChannel = Channel.CreateUnbounded<WebSocketMessageEnqueueRequest>(
            new UnboundedChannelOptions { SingleReader = true, SingleWriter = false }
        );
        _disposeSyncRoot = new object();
        _messageAwaiters = new WebSocketMessageAwaiters();
        _sendingThread = new Thread(Send) { Name = nameof(WebSocketClient) + ".SendingThread" };

        // The ping thread exists only when a keep-alive interval is set.
        if (options.KeepAlive.Interval != null)
        {
            _pingThread = new Thread(Ping) { Name = nameof(WebSocketClient) + ".PingThread" };
        }

        _pingTimer = new Timer("PingPongTimer", Logger);

        // Ping and Pong are assigned through the type rather than this instance, so the values
        // from the most recently constructed client apply to every client in the process.
        WebSocketMessage.Ping = options.KeepAlive.PingMessage;
        WebSocketMessage.Pong = options.KeepAlive.PongMessage;
        RaisePongReceived = options.KeepAlive.RaiseReceived;
        PingInterval = options.KeepAlive.Interval;

        _terminationTokenSource = new CancellationTokenSource();
        TerminationToken = _terminationTokenSource.Token;
        Uri = options.Uri;
        _bufferSize = options.BufferSize;
        Reconnect = options.Reconnect;
        ReconnectPolicy = options.ReconnectPolicy;
        ResponseTimeout = options.ResponseTimeout;
        _stateContext = new WebSocketClientStateContext(logger);
        // Subscribed before the threads start, so every transition from here on is forwarded to
        // the public events.
        _stateContext.StateChanged += OnStateContextStateChanged;

        // Starting these threads does not connect. Both wait in WaitForState until some connect
        // call reaches the connected state.
        _sendingThread.Start();
        _pingThread?.Start();
    }


    /// <summary>
    /// Aborts the transport, optionally waits for its receiving thread to end, then disposes the
    /// transport. Passing false skips the wait, which DoConnectAsync does when the receiving thread
    /// was never started.
    /// </summary>
    private static void Abort(WebSocketTransportContext transportContext, bool joinReceivingThread)
    {
        transportContext.TryAbort();

        if (joinReceivingThread)
        {
            transportContext.ReceivingThread.TryJoin();
        }

        transportContext.Dispose();
    }

    /// <summary>
    /// Gives registered message awaiters the first chance at the message. Received fires only when
    /// no awaiter reports the message as handled.
    /// </summary>
    internal void RaiseReceived(WebSocketMessage message)
    {
        Task RaiseReceivedAsync(WebSocketMessage webSocketMessage)
        {
            bool handled = false;

            try
            {
                // If awaiter dispatch throws, handled stays false, so the message still reaches
                // Received.
                handled = _messageAwaiters.Invoke(message);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed to invoke message awaiters");
            }

            if (!handled && Received != null)
            {
                return Received.InvokeAsync(this, webSocketMessage, TerminationToken, this.RaiseAsyncEventHandlerAsync);
            }

            return Task.CompletedTask;
        }

        Guard.IsNotNull(message, nameof(message));

        // The returned task is discarded, so the receiving thread does not wait for Received
        // handlers to finish.
        RaiseReceivedAsync(message);
    }

    private void RaiseStateChanged(WebSocketStateChange stateChange)
    {
        Guard.IsNotNull(stateChange, nameof(stateChange));

        InvokeStateChangedHandlers(this, stateChange, TerminationToken);
    }

    /// <summary>
    /// Handlers run through RaiseAsyncEventHandlerAsync and are not awaited, so the state
    /// transition that triggered this does not wait on them.
    /// </summary>
    private void RaiseReconnecting(ReconnectionInfo info)
    {
        Guard.IsNotNull(info, nameof(info));

        if (Reconnecting != null)
        {
            Reconnecting.InvokeAsync(this, info, TerminationToken, this.RaiseAsyncEventHandlerAsync);
        }
    }

    private void RaiseDisconnected(DisconnectionInfo info)
    {
        Guard.IsNotNull(info, nameof(info));

        Disconnected.InvokeAsync(this, info, TerminationToken, this.RaiseAsyncEventHandlerAsync);
    }

    /// <summary>
    /// Wrapper passed to InvokeAsync for every public async event. Awaiting the yield first lets
    /// the raising code continue instead of running the handler inline. Cancellation with the
    /// passed token is swallowed silently. Any other handler exception is logged and never reaches
    /// the raiser.
    /// </summary>
    private async Task RaiseAsyncEventHandlerAsync<T>(
        AsyncEventHandler<T> handler, object? sender, T args,
        CancellationToken cancellationToken = default
    )
    {
        try
        {
            await AwaitableThreadPool.Yield();
            await handler.InvokeAsync(sender, args, cancellationToken).ConfigureAwait(false);
        }
        catch (OperationCanceledException ex) when (ex.CancellationToken == cancellationToken) { }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to invoke async event handler");
        }
    }

    /// <summary>
    /// Builds one complete connection. It creates a new socket and a new receiving thread,
    /// connects, starts the thread, and returns only once that thread has begun its first receive.
    /// On any failure the half-built transport is aborted before the exception propagates.
    /// </summary>
    private async Task<WebSocketTransportContext> DoConnectAsync(CancellationToken cancellationToken = default)
    {
        // Links the caller's token with the termination token so Dispose also cancels the socket
        // handshake.
        using var connectCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, TerminationToken);

        var connectAbortToken = connectCancellationTokenSource.Token;
        var webSocket = CreateClientWebSocket();
        var receivingThread = CreateReceivingThread();

        var transportContext = new WebSocketTransportContext(receivingThread, webSocket, TerminationToken);
        var onReceivingSignal = new ManualResetEvent(false);

        // The flag is ignored. Either a started receive (true) or an immediate receive failure
        // (false) releases the wait below, so a failing thread cannot leave the connect waiting
        // forever.
        void IsReceiving(bool isReceiving)
        {
            onReceivingSignal.TrySet();
        }

        transportContext.Receiving += IsReceiving;

        try
        {
            await webSocket.ConnectAsync(Uri, connectAbortToken).ConfigureAwait(false);

            try
            {
                StartReceiving(transportContext);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed to start receiving thread");

                try
                {
                    await StopReceivingAsync(transportContext).ConfigureAwait(false);
                }
                catch (Exception ex2)
                {
                    Logger.LogError(ex2, "Failed to stop receiving thread");
                    throw new AggregateException(ex, ex2);
                }

                throw;
            }

            // Blocks this thread until the receiving thread signals or the caller's token is
            // cancelled. Index 1 is the token's handle, which turns the wait into an
            // OperationCanceledException.
            if (WaitHandleHelper.WaitAny(onReceivingSignal, cancellationToken.WaitHandle) == 1)
            {
                cancellationToken.ThrowIfCancellationRequested();
            }

            return transportContext;
        }
        catch (Exception) when (!transportContext.Disposed)
        {
            Abort(transportContext, transportContext.ReceivingThread.IsAlive);
            throw;
        }
        finally
        {
            transportContext.Receiving -= IsReceiving;
            connectCancellationTokenSource.Dispose();
            onReceivingSignal.Dispose();
        }
    }

    /// <summary>
    /// Applies the failure policy around ConnectAsync. With ConnectOrFail unset, an error other
    /// than cancellation or disposal starts automatic reconnection, and only a declined or failed
    /// reconnection ends in Disconnected. With ConnectOrFail set, the client is moved to
    /// Disconnected and the error is rethrown.
    /// </summary>
    private async Task ConnectOrReconnectAsync(ConnectOrReconnectOptions options, CancellationToken cancellationToken)
    {
        try
        {
            await ConnectAsync(options, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            Exception? disconnectException = null;

            if (!options.ConnectOrFail && ex is not OperationCanceledException && ex is not ObjectDisposedException)
            {
                var initialDisconnectionInfo = DisconnectionInfo.ByError(ex);

                try
                {
                    // True means a reconnect attempt eventually succeeded. False means the policy
                    // declined to retry, or the state no longer allows reconnecting.
                    var reconnected = await DoReconnectAsync(initialDisconnectionInfo, cancellationToken).ConfigureAwait(false);

                    if (reconnected)
                    {
                        return;
                    }

                    Logger.LogDebug("Reconnection will not be performed");

                    lock (_stateContext)
                    {
                        _stateContext.State.TryToDisconnected(initialDisconnectionInfo);
                        return;
                    }
                }
                catch (Exception ex2)
                {
                    disconnectException = ex2;
                }
            }

            // Failures from both the connect and the reconnection are kept together. For example,
            // a refused connect followed by a throwing reconnect gives an AggregateException
            // holding both.
            var disconnectErrorException = disconnectException != null
                ? new AggregateException(ex, disconnectException)
                : ex;

            var disconnectionInfo = DisconnectionInfo.ByError(disconnectErrorException);

            lock (_stateContext)
            {
                _stateContext.State.TryToDisconnected(disconnectionInfo);
            }

            // Only callers that asked to fail see the exception. Otherwise it ends here, after the
            // state change has already been recorded.
            if (options.ConnectOrFail)
            {
                if (disconnectException != null)
                {
                    throw disconnectErrorException;
                }

                throw;
            }
        }
    }


    /// <summary>
    /// Decides under the lock what a connect request means in the current state, then does the slow
    /// work outside the lock. Connected without Force does nothing. Disconnected moves to
    /// Connecting. Connected with Force moves to manual reconnecting and remembers the old
    /// transport so it can be stopped. Reconnecting is either taken over by a forced call, ignored
    /// for an unforced manual call, or continued by the reconnect timer. Any other state is refused
    /// with a warning.
    /// </summary>
    private async Task ConnectAsync(ConnectOptions options, CancellationToken cancellationToken)
    {
        Logger.LogDebug("ConnectAsync({Options})", options);

        CancellationToken stateAbortToken;
        WebSocketTransportContext? receive;

        lock (_stateContext)
        {
            var state = _stateContext.State;
            Logger.LogDebug("Client is in {State} state", state.Value);

            if (!options.Force && state.Value == WebSocketState.Connected)
            {
                Logger.LogDebug("Connection will not be performed");
                return;
            }

            switch (state)
            {
                case WebSocketReconnectingState reconnectingState:
                    if (options.Force)
                    {
                        Logger.LogDebug("Forcing reconnection in manual mode");

                        var reconnectionContext = WebSocketReconnectingStateContext.Manual();
                        state.ToReconnecting(reconnectionContext);
                    }
                    else if (options.IsManual)
                    {
                        Logger.LogDebug("Ignoring unforced connection during reconnection");
                        return;
                    }

                    // An automatic attempt inherits the reconnecting state's abort token, so
                    // aborting that state (CloseAsync, Dispose) also cancels the connect that
                    // follows.
                    stateAbortToken = reconnectingState.AbortToken;
                    receive = null;

                    break;

                case WebSocketDisconnectedState:
                    state.ToConnecting();

                    stateAbortToken = CancellationToken.None;
                    receive = null;

                    break;

                case WebSocketConnectedState connectedState:

                    if (!options.Force)
                    {
                        return;
                    }

                    Logger.LogDebug("Forcing reconnection in manual mode");

                    var reconnectingContext = WebSocketReconnectingStateContext.Manual();
                    state.ToReconnecting(reconnectingContext);

                    stateAbortToken = CancellationToken.None;
                    // The live transport is closed before the new one is built, so two receiving
                    // threads never serve one client at the same time.
                    receive = connectedState.Receive;

                    break;

                default:
                    Logger.LogWarning("Connect/reconnect can not be performed in current state '{State}'", state);
                    return;
            }
        }

        // Done outside the lock because stopping awaits the close handshake and joins the
        // receiving thread.
        if (receive != null)
        {
            await StopReceivingAsync(receive).ConfigureAwait(false);
        }

        using var cts = CancellationTokenSource.CreateLinkedTokenSource(stateAbortToken, cancellationToken);
        var transportContext = await DoConnectAsync(cts.Token).ConfigureAwait(false);

        try
        {
            lock (_stateContext)
            {
                // The transition can be refused when the state moved on while connecting, for
                // example a close that arrived meanwhile. The freshly built transport is then
                // stopped instead of leaking.
                if (_stateContext.State.TryToConnected(transportContext))
                {
                    return;
                }
            }

            try
            {
                await StopReceivingAsync(transportContext).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.LogWarning(ex, "Failed to stop receiving thread after unsuccessful transition to connected state");
            }
        }
        catch (Exception ex)
        {
            // Reached only when the transition itself throws. The new transport is still stopped,
            // and a second failure is aggregated with the first.
            try
            {
                await StopReceivingAsync(transportContext).ConfigureAwait(false);
            }
            catch (Exception ex2)
            {
                throw new AggregateException(ex, ex2);
            }

            throw;
        }
    }

    /// <summary>
    /// Schedules one automatic reconnect attempt and waits for it. Returns true when the attempt
    /// succeeds, and false when reconnection is disabled, the policy gives no delay, or the state
    /// is not Reconnecting, Connected or Connecting. A failed attempt recurses with that error as
    /// the new reason.
    /// </summary>
    private async Task<bool> DoReconnectAsync(DisconnectionInfo reconnectionReason, CancellationToken cancellationToken)
    {
        Logger.LogDebug(reconnectionReason.Exception, "Reconnecting using auto mode");

        TaskCompletionSource? tcs = null;

        lock (_stateContext)
        {
            int? previousRetryAttempt = null;

            switch (_stateContext.State)
            {
                case WebSocketReconnectingState reconnectingState:
                    previousRetryAttempt = reconnectingState.RetryAttempt;
                    break;

                case WebSocketConnectedState or WebSocketConnectingState:
                    break;

                default:
                    return false;
            }

            var retryPolicy = ReconnectPolicy;
            // A null previous attempt stays null after adding one and falls back to 1. Coming from
            // Connected gives attempt 1, and a reconnecting state at attempt 2 gives attempt 3.
            var attempt = previousRetryAttempt + 1 ?? 1;
            var retryContext = new RetryContext(attempt, reconnectionReason, retryPolicy);
            var delay = GetNextRetryDelayOrNull(Reconnect, retryPolicy, retryContext);

            if (delay != null)
            {
                Logger.LogDebug("Reconnection attempt {Attempt} will be performed in {Delay}", attempt, delay.Value);

                // The timer completes this source with the outcome of the connect it starts, which
                // lets the code below await the attempt.
                tcs = new TaskCompletionSource();

                var reconnectTimerCtx = new ReconnectTimerContext(tcs, cancellationToken);
                var reconnectingContext = WebSocketReconnectingStateContext.Auto(CreateReconnectTimer(reconnectTimerCtx), delay.Value, retryContext);

                // The new reconnecting state receives the timer together with the delay and retry
                // context, and reports the attempt through ReconnectAttempt and the Reconnecting
                // event.
                _stateContext.State.ToReconnecting(reconnectingContext);
            }
        }

        if (tcs == null)
        {
            return false;
        }

        try
        {
            await tcs.Task.ConfigureAwait(false);
            return true;
        }
        catch (OperationCanceledException)
        {
            // Cancellation ends the whole reconnect sequence instead of counting as a failed
            // attempt.
            throw;
        }
        catch (Exception ex)
        {
            reconnectionReason = DisconnectionInfo.ByError(ex);
            // Because the state is still Reconnecting, the recursive call reads the current
            // attempt number and adds one. The chain stops only when the policy returns no delay
            // or an attempt succeeds.
            return await DoReconnectAsync(reconnectionReason, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Closes whatever connection exists. A pending reconnect is aborted first, then the state
    /// moves to Disconnecting, the transport is closed and joined, and finally the state moves to
    /// Disconnected. An already disconnected client returns without raising anything.
    /// </summary>
    private async Task CloseAsync(WebSocketCloseRequest closeRequest)
    {
        Logger.LogTrace("Close requested: {CloseRequest}", closeRequest.ToString());

        lock (_stateContext)
        {
            if (_stateContext.State is WebSocketReconnectingState reconnectingState)
            {
                Logger.LogDebug("Aborting reconnecting");
                reconnectingState.Abort();
            }
        }

        WebSocketTransportContext? receive;
        WebSocketCloseStatus closeStatus;

        lock (_stateContext)
        {
            if (_stateContext.State.Value == WebSocketState.Disconnected)
            {
                return;
            }

            // This can be null, for example while reconnecting with no transport. The null check
            // before StopReceivingAsync handles that case.
            receive = _stateContext.State.Receive!;

            var disconnectingStateContext = new WebSocketDisconnectingStateContext(
                _stateContext.State.Receive,
                closeRequest.DisconnectionType,
                closeRequest.CloseStatus,
                closeRequest.StatusDescription,
                closeRequest.Error
            );

            _stateContext.State.ToDisconnecting(disconnectingStateContext);
        }

        // A close request without a status closes with NormalClosure.
        closeStatus = closeRequest.CloseStatus ?? WebSocketCloseStatus.NormalClosure;

        // stop receiving thread first as we can not perform close while receival is in progress
        if (receive != null)
        {
            await StopReceivingAsync(receive, closeStatus, closeRequest.StatusDescription).ConfigureAwait(false);
        }

        // Takes the lock again because the state may have changed while the transport was being
        // stopped.
        lock (_stateContext)
        {
            var disconnectionInfo = DisconnectionInfo.From(closeRequest);
            _stateContext.State.TryToDisconnected(disconnectionInfo);
        }
    }

    private Timer CreateReconnectTimer(ReconnectTimerContext context)
    {
        return new Timer("ReconnectTimer", OnReconnectTimerElapsed, context);
    }

    /// <summary>
    /// Runs when a reconnect delay elapses. Both flags are false, so ConnectAsync neither forces
    /// nor ignores the attempt and continues with the reconnecting state's abort token.
    /// </summary>
    private void OnReconnectTimerElapsed(object? state)
    {
        Logger.LogDebug("Retry timer elapsed");

        var ctx = (ReconnectTimerContext)state!;
        var reconnectOptions = new ConnectOptions(false, false);

        // The context runs the connect and settles the TaskCompletionSource that DoReconnectAsync
        // is awaiting.
        ctx.CompleteWith(ct => ConnectAsync(reconnectOptions, ct));
    }

    /// <summary>
    /// A factory returning null fails the connect with an InvalidOperationException instead of a
    /// later NullReferenceException.
    /// </summary>
    private IClientWebSocket CreateClientWebSocket()
    {
        var result = _clientWebSocketFactory();

        if (result == null)
        {
            throw new InvalidOperationException("Client factory produced null value.");
        }

        return result;
    }

    private Thread CreateReceivingThread()
    {
        return new Thread(Receive)
        {
            Name = $"{nameof(WebSocketClient)}.ReceivingThread#{Interlocked.Increment(ref _lastReceivingThreadId)}"
        };
    }

    /// <summary>
    /// The transport is passed as the thread's start parameter, which Receive casts back. A thread
    /// that is already running is left alone.
    /// </summary>
    private void StartReceiving(WebSocketTransportContext transportContext)
    {
        Logger.LogDebug("Starting receiving thread ...");

        if (transportContext.ReceivingThread.IsAlive)
        {
            Logger.LogDebug("Receiving thread is already alive");
            return;
        }

        transportContext.ReceivingThread.Start(transportContext);
    }

    /// <summary>
    /// Closes the socket gracefully when it can, then always aborts the transport and by default
    /// joins its receiving thread. Disposal-related exceptions during the close are expected when
    /// the socket is already gone and are ignored. Any other error is logged and the abort still
    /// runs.
    /// </summary>
    private async Task StopReceivingAsync(
        WebSocketTransportContext transportContext, WebSocketCloseStatus closeStatus = WebSocketCloseStatus.NormalClosure,
        string? statusDescription = default, bool joinThread = true,
        CancellationToken cancellationToken = default
    )
    {
        Logger.LogTrace(
            "StopReceiving({TransportContext}, {CloseStatus}, {StatusDescription}, {JoinThread});", transportContext,
            closeStatus, statusDescription, joinThread
        );

        try
        {
            if (transportContext.Socket.CanClose() && !transportContext.Disposed)
            {
                await transportContext.Socket.CloseAsync(closeStatus, statusDescription, cancellationToken).ConfigureAwait(false);
            }
        }
        catch (OperationCanceledException ex) when (ex.InnerException is ObjectDisposedException ode && ode.ObjectName == "WebSocket") { }
        catch (ObjectDisposedException) { }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, "Failed to close socket connection");
        }

        Abort(transportContext, joinThread);

        // The ping timer belongs to the connection being stopped, so it is cleared here.
        TryResetPingPongTimer();
    }

    /// <summary>
    /// Thread entry point. It blocks this dedicated thread on the async loop until the loop ends.
    /// </summary>
    private void Receive(object? payload)
    {
        var transportContext = (WebSocketTransportContext)payload!;
        ReceiveAsync(transportContext).Wait(CancellationToken.None);
    }

    /// <summary>
    /// Receive loop for one transport. It runs until the transport's abort token fires, a close
    /// frame arrives or an error occurs, and it always disposes the transport on the way out.
    /// Socket errors and unexpected server closes are handed to the reconnect handler. Cancellation
    /// by the transport's own token is a normal exit.
    /// </summary>
    private async Task ReceiveAsync(WebSocketTransportContext ctx)
    {
        Logger.LogDebug("Receive thread '{ThreadName}' is starting ...", ctx.ReceivingThread.Name);

        Guard.IsNotNull(ctx, nameof(ctx));

        try
        {
            while (!ctx.AbortToken.IsCancellationRequested)
            {
                using var ms = new MemoryStream();
                // A fresh buffer of the configured size for each message. For example, with a size
                // of 4096, a 10000-byte message takes at least three reads (4096, 4096, 1808
                // bytes) and is stitched together in the stream.
                var buffer = new ArraySegment<byte>(new byte[_bufferSize]);
                WebSocketReceiveResult result;

                try
                {
                    do
                    {
                        // ReSharper disable once PossiblyMistakenUseOfCancellationToken
                        var task = ctx.Socket.ReceiveAsync(buffer, ctx.AbortToken);
                        // Raised after the receive has started but before it completes. This is
                        // the signal DoConnectAsync waits for, and it repeats on every read.
                        ctx.RaiseReceiving(true);
                        result = await task.ConfigureAwait(false);

                        ms.Write(buffer.Array!, buffer.Offset, result.Count);
                    }
                    while (!result.EndOfMessage);
                }
                catch (Exception ex)
                {
                    // Also releases DoConnectAsync if the very first receive fails.
                    ctx.RaiseReceiving(false);

                    // Cancellation by this transport's own abort token means someone is shutting
                    // it down on purpose, so nothing is reported.
                    if (ex is OperationCanceledException ocEx && ocEx.CancellationToken == ctx.AbortToken)
                    {
                        return;
                    }

                    if (ex is WebSocketException wsEx)
                    {
                        Logger.LogError(
                            wsEx, "Receiving thread encountered an error {WebSocketErrorCode} ({ErrorCode})",
                            wsEx.WebSocketErrorCode.ToString(), wsEx.ErrorCode
                        );
                        var closeErrorRequest = WebSocketCloseRequest.ByError(wsEx);
                        OnReceivingThreadErrorOrClose(ctx, closeErrorRequest);
                        return;
                    }

                    // Errors other than socket errors end the thread after logging, without
                    // triggering a close or reconnect.
                    Logger.LogError(ex, "Receiving thread encountered an error");
                    return;
                }

                ms.Seek(0, SeekOrigin.Begin);

                // A close frame during Disconnecting is the server's reply to our own close, so
                // the thread just exits. In any other state the server closed first, and that goes
                // to the reconnect handler.
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    Logger.LogInformation("Received close message with status {Status}", ctx.Socket.CloseStatus);

                    var state = _stateContext.State;

                    if (state is WebSocketDisconnectingState)
                    {
                        return;
                    }

                    Logger.LogWarning("Received close message while in '{State}' state", state.Value);

                    var closeRequest = WebSocketCloseRequest.ByServer(ctx.Socket.CloseStatus, ctx.Socket.CloseStatusDescription);
                    OnReceivingThreadErrorOrClose(ctx, closeRequest);
                    return;
                }

                var data = ms.ToArray();
                // The Text flag follows the frame's message type. Any non-text, non-close frame
                // becomes a binary message.
                var message = new WebSocketMessage(result.MessageType == WebSocketMessageType.Text, data);

                // Runs synchronously on the receiving thread, so Message subscribers delay the
                // next read.
                OnMessage(message);
            }
        }
        catch (OperationCanceledException ex) when (ex.CancellationToken == ctx.AbortToken) { }
        catch (ObjectDisposedException) { }
        catch (Exception ex)
        {
            Logger.LogCritical(ex, "Receiving thread encountered an error");
            var closeErrorRequest = WebSocketCloseRequest.ByError(ex);
            OnReceivingThreadErrorOrClose(ctx, closeErrorRequest);
        }
        finally
        {
            // Runs on every exit path, including normal shutdown and reported errors.
            ctx.Dispose();
            Logger.LogDebug("Receive thread '{ThreadName}' stopped", ctx.ReceivingThread.Name);
        }
    }

    /// <summary>
    /// Returns null when reconnection is disabled, there is no policy, or the policy throws.
    /// Otherwise it returns the policy's delay, where null also means stop retrying.
    /// </summary>
    private TimeSpan? GetNextRetryDelayOrNull(bool reconnect, IRetryPolicy reconnectPolicy, RetryContext retryContext)
    {
        if (!reconnect || reconnectPolicy == null)
        {
            return default;
        }

        try
        {
            var result = ReconnectPolicy.GetNextRetryDelay(retryContext);
            Logger.LogDebug("Next retry delay: {Delay}", result);
            return result;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to get next retry delay");
        }

        return default;
    }

    /// <summary>
    /// Runs the handler on the thread pool instead of the receiving thread, because the handler
    /// stops and joins that very thread. If the handler fails, the transport is still aborted and
    /// the client is forced to Disconnected.
    /// </summary>
    private void OnReceivingThreadErrorOrClose(WebSocketTransportContext transportContext, WebSocketCloseRequest closeRequest)
    {
        Logger.LogDebug("Starting receiving thread error / close handler ...");

        _ = Task.Run(
            async () =>
            {
                try
                {
                    await OnReceivingThreadErrorOrCloseAsync(transportContext, closeRequest).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "Failed to handle receiving thread error / close");
                    Abort(transportContext, true);

                    lock (_stateContext)
                    {
                        var disconnectionInfo = DisconnectionInfo.ByError(ex);
                        _stateContext.State.TryToDisconnected(disconnectionInfo);
                    }
                }
            }
        );
    }

    /// <summary>
    /// Decides what a receive error or server close means. It is ignored when the transport was
    /// already aborted, when a user close is underway, when already disconnected, or when a
    /// reconnect is running. Without reconnection the client closes down to Disconnected. Otherwise
    /// an automatic reconnect sequence starts.
    /// </summary>
    private async Task OnReceivingThreadErrorOrCloseAsync(WebSocketTransportContext transportContext, WebSocketCloseRequest closeRequest)
    {
        // Read once, so a change made by another thread while this runs does not switch branches
        // halfway.
        var reconnect = Reconnect;
        var reconnectPolicy = ReconnectPolicy;
        DisconnectionInfo disconnectionInfo;

        lock (_stateContext)
        {
            Logger.LogDebug("Current connection state is {State}", _stateContext.State.Value);

            // The transport was aborted deliberately, for example replaced by a forced reconnect,
            // so its error belongs to a connection that is no longer current.
            if (transportContext.AbortToken.IsCancellationRequested)
            {
                Logger.LogDebug("Request was aborted");
                Abort(transportContext, true);
                return;
            }

            switch (_stateContext.State)
            {
                case WebSocketDisconnectedState:
                case WebSocketDisconnectingState { ByUser: true }:
                    Logger.LogDebug("Disconnected state or disconnecting by user request");
                    return;

                case WebSocketReconnectingState:
                    Logger.LogDebug("Reconnecting in progress");
                    return;

                default:
                    break;
            }
        }

        Logger.LogDebug("Receiving thread error. Reconnect = {Reconnect}, Reconnect Policy: {ReconnectPolicy}", reconnect, reconnectPolicy.GetType());

        // Reconnection is also skipped once the client is being disposed.
        if (!reconnect || TerminationToken.IsCancellationRequested)
        {
            lock (_stateContext)
            {
                if (_stateContext.State is WebSocketDisconnectedState)
                {
                    return;
                }

                var disconnectingStateContext = WebSocketDisconnectingStateContext.From(transportContext, closeRequest);
                _stateContext.State.ToDisconnecting(disconnectingStateContext);
            }

            // After a server close the handshake is already done, so the transport is only
            // aborted. Errors still attempt a graceful close first.
            if (!closeRequest.IsByServer)
            {
                await StopReceivingAsync(transportContext).ConfigureAwait(false);
            }
            else
            {
                Abort(transportContext, true);
            }

            lock (_stateContext)
            {
                disconnectionInfo = DisconnectionInfo.From(closeRequest);
                _stateContext.State.TryToDisconnected(disconnectionInfo);
            }

            return;
        }

        try
        {
            // Aborting this transport or disposing the client cancels the reconnect sequence.
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(transportContext.AbortToken, TerminationToken);
            var cancellationToken = cts.Token;

            disconnectionInfo = DisconnectionInfo.From(closeRequest);

            // From Connected this starts at attempt 1, and DoReconnectAsync keeps retrying until
            // success or the policy stops.
            var reconnected = await DoReconnectAsync(disconnectionInfo, cancellationToken).ConfigureAwait(false);

            if (!reconnected)
            {
                Logger.LogDebug("Retry attempt will not be performed");

                disconnectionInfo = DisconnectionInfo.From(closeRequest);
                _stateContext.State.TryToDisconnected(disconnectionInfo);
            }
        }
        catch (Exception ex)
        {
            // Cancellation is an expected end of reconnection and is not logged as an error, but
            // the client still ends in Disconnected.
            if (ex is not OperationCanceledException)
            {
                Logger.LogError(ex, "Failed to initialize reconnection");
            }

            // Keeps the original socket error next to the reconnection failure when the close
            // request carried one.
            Exception? disconnectException = closeRequest.Error != null
                ? new AggregateException(ex, closeRequest.Error)
                : ex;

            disconnectionInfo = DisconnectionInfo.ByError(disconnectException);
            _stateContext.State.TryToDisconnected(disconnectionInfo);
        }
    }

    /// <summary>
    /// Routes one received message. The internal Message event always fires, which keeps the ping
    /// loop's liveness time current even for pongs. Pongs reach awaiters and Received only when
    /// RaisePongReceived is set, while pings always do.
    /// </summary>
    internal void OnMessage(WebSocketMessage message)
    {
        var messageType = message.IsPing ? "ping" : message.IsPong ? "pong" : message.IsText ? "text" : "binary";
        Logger.LogTrace("Received {MessageType} data ({Size} bytes)", messageType, message.Data.Count);

        Message?.Invoke(this, message);

        if (message.IsPong && !RaisePongReceived)
        {
            return;
        }

        RaiseReceived(message);
    }

    /// <summary>
    /// Forwards every state-context transition as a StateChanged event. Reconnecting additionally
    /// raises Reconnecting with the attempt details, built only when there are subscribers.
    /// Disconnected raises Disconnected with the recorded reason.
    /// </summary>
    private void OnStateContextStateChanged(StateTransition<WebSocketStateBase, WebSocketState> transition)
    {
        var stateChange = new WebSocketStateChange(transition.From.Value, transition.To.Value);
        RaiseStateChanged(stateChange);

        switch (transition.To)
        {
            case WebSocketReconnectingState reconnectingState:
                if (Reconnecting != null)
                {
                    var reconnectionInfo = new ReconnectionInfo(
                        reconnectingState.IsManual, reconnectingState.RetryAttempt, reconnectingState.RetryReason,
                        reconnectingState.RetryPolicy
                    );

                    RaiseReconnecting(reconnectionInfo);
                }

                break;

            case WebSocketDisconnectedState disconnectedState:
                RaiseDisconnected(disconnectedState.DisconnectionInfo);
                break;
        }
    }

    /// <summary>
    /// Default headers are applied before the caller's configure delegate runs, so the delegate can
    /// change them. The raw socket is wrapped to fit the IClientWebSocket abstraction.
    /// </summary>
    private static IClientWebSocket CreateDefaultClientWebSocket(WebSocketClientOptions options, Action<ClientWebSocket>? configure)
    {
        var ws = new ClientWebSocket();
        ConfigureClientWebSocket(options, ws);
        configure?.Invoke(ws);
        return new ClientWebSocketWrapper(ws);
    }

    /// <summary>
    /// Copies each configured default header onto the opening handshake request.
    /// </summary>
    private static void ConfigureClientWebSocket(WebSocketClientOptions options, ClientWebSocket socket)
    {
        foreach (var header in options.DefaultRequestHeaders)
        {
            socket.Options.SetRequestHeader(header.Key, header.Value);
        }
    }


    /// <summary>
    /// Invokes State changed event handlers.
    /// </summary>
    /// <param name="sender">Sender of this event.</param>
    /// <param name="args">State transition.</param>
    /// <param name="cancellationToken">Cancellation token.</param>
    private void InvokeStateChangedHandlers(object? sender, WebSocketStateChange args, CancellationToken cancellationToken = default)
    {
        // Invocation happens under the list lock, so a subscribe or unsubscribe on another thread
        // waits until the loop has handed out every handler. Each handler is run through
        // RaiseAsyncEventHandlerAsync and is not awaited.
        lock (_stateChangedHandlers)
        {
            foreach (var handler in _stateChangedHandlers)
            {
                handler.InvokeAsync(sender, args, cancellationToken, this.RaiseAsyncEventHandlerAsync);
            }
        }
    }

    /// <summary>
    /// A null handler is ignored. Otherwise the handler is placed at the given position, and
    /// therefore invoked in that order relative to the others.
    /// </summary>
    private void InsertStateChangedHandler(int index, AsyncEventHandler<WebSocketStateChange>? handler)
    {
        if (handler == null)
        {
            return;
        }

        lock (_stateChangedHandlers)
        {
            _stateChangedHandlers.Insert(index, handler);
        }
    }

    /// <summary>
    /// A null handler is ignored. The same handler can be added more than once and is then invoked
    /// once per addition.
    /// </summary>
    private void AddStateChangedHandler(AsyncEventHandler<WebSocketStateChange>? handler)
    {
        if (handler == null)
        {
            return;
        }

        lock (_stateChangedHandlers)
        {
            _stateChangedHandlers.Add(handler);
        }
    }

    /// <summary>
    /// List removal drops only the first matching entry, so a handler added twice must be removed
    /// twice.
    /// </summary>
    private void RemoveStateChangedHandler(AsyncEventHandler<WebSocketStateChange>? handler)
    {
        if (handler == null)
        {
            return;
        }

        lock (_stateChangedHandlers)
        {
            _stateChangedHandlers.Remove(handler);
        }
    }

    private static ILogger CreateWebSocketClientLogger(ILoggerFactory loggerFactory)
    {
        Guard.IsNotNull(loggerFactory, nameof(loggerFactory));
        return loggerFactory.CreateLogger<WebSocketClient>();
    }

    #region IDisposable

    /// <inheritdoc />
    public void Dispose()
    {
        // Shuts down in order. Disposing is raised, then the termination token is cancelled to
        // wake the threads, then the ping timer and awaiters are released, any reconnect is
        // aborted, and the live socket is disposed. The client is marked disconnected by user
        // while still subscribed, so Disconnected still fires. Then the unsubscribe happens, the
        // threads are joined, and Disposed is raised last.
        lock (_disposeSyncRoot)
        {
            if (_disposed)
            {
                return;
            }

            Disposing?.Invoke(this, EventArgs.Empty);

            try
            {
                // Cancelling runs registered callbacks synchronously, which releases the sending
                // and ping threads from their waits before they are joined below.
                _terminationTokenSource.Cancel();
                _terminationTokenSource.Dispose();
            }
            catch (ObjectDisposedException) { }

            TryResetPingPongTimer();
            _pingTimer.Dispose();

            _messageAwaiters.Dispose();

            lock (_stateContext)
            {
                if (_stateContext.State is WebSocketReconnectingState reconnectingState)
                {
                    reconnectingState.Abort();
                }

                _stateContext.State.Receive?.Socket.Dispose();
                // Happens before the unsubscribe so the Disconnected event still reaches
                // subscribers.
                _stateContext.State.TryToDisconnected(DisconnectionInfo.ByUser());
            }

            _stateContext.StateChanged -= OnStateContextStateChanged;

            _sendingThread.TryJoin();
            _pingThread?.TryJoin();
            // Set only after the threads are joined, so ThrowIfDisposed does not yet reject calls
            // made while Dispose is still running.
            _disposed = true;

            Disposed?.Invoke(this, EventArgs.Empty);
        }
    }

    private void ThrowIfDisposed()
    {
        if (_disposed)
        {
            throw new ObjectDisposedException(GetType().FullName);
        }
    }

    #endregion


    #region Messaging

    void ITestWebSocketClient.RaiseReceived(WebSocketMessage message)
    {
        RaiseReceived(message);
    }

    /// <inheritdoc />
    public IWebSocketMessageEnqueueRequest Enqueue(WebSocketMessage message)
    {
        return DoEnqueue(message);
    }

    /// <summary>
    /// The channel is unbounded and this file never completes its writer, so the write is accepted.
    /// The returned request carries the completion that the sending thread settles.
    /// </summary>
    internal WebSocketMessageEnqueueRequest DoEnqueue(WebSocketMessage message)
    {
        ThrowIfDisposed();
        var tcs = new TaskCompletionSource();

        var request = new WebSocketMessageEnqueueRequest(message, tcs);
        _sendChannel.Writer.TryWrite(request);

        return request;
    }

    /// <inheritdoc />
    public IWebSocketMessageAwaiter EnqueueAndReceive(WebSocketMessage message, ReceiveOptions? receiveOptions = null)
    {
        // Registers the response awaiter before the message is queued, so a reply cannot arrive
        // before anything is listening. Setting Receive to false makes the awaiter's filter reject
        // everything until the send has finished.
        ThrowIfDisposed();

        receiveOptions ??= new ReceiveOptions();
        receiveOptions.Receive = false;
        var messageAwaiter = DoReceive(receiveOptions);

        try
        {
            // The continuation opens the awaiter only after a successful send and cancels it
            // otherwise. Since the continuation is tied to the termination token, it does not run
            // once the client is disposed.
            DoEnqueue(message).Completion
                .Task.ContinueWith(
                    task =>
                    {
                        receiveOptions.Receive = task.IsCompletedSuccessfully;
                        if (!task.IsCompletedSuccessfully) messageAwaiter.TryCancel();
                        messageAwaiter.Initialize();
                    }, TerminationToken, TaskContinuationOptions.DenyChildAttach, TaskScheduler.Default
                );
        }
        catch (Exception)
        {
            messageAwaiter.Dispose();
            throw;
        }

        return messageAwaiter;
    }

    /// <inheritdoc />
    public async Task SendAsync(WebSocketMessage message, CancellationToken cancellationToken = default)
    {
        // Queues the message and waits for the sending thread to report the result. Cancelling the
        // token only cancels the waiting task. The sending thread drops requests whose IsCanceled
        // reports true when they reach the head of the queue.
        ThrowIfDisposed();

        var tcs = new TaskCompletionSource();
        var asyncRequest = new WebSocketMessageEnqueueRequest(message, tcs);

        await using var cancellationTokenRegistration = cancellationToken.Register(() => tcs.TrySetCanceled(cancellationToken));

        Logger.LogDebug("Sending {MessageType} message of size {Size} bytes", message.IsText ? "text" : "binary", message.Data.Count);
        _sendChannel.Writer.TryWrite(asyncRequest);

        await tcs.Task.ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async Task<WebSocketMessage> SendAndReceiveAsync(
        WebSocketMessage message, ReceiveOptions? receiveOptions = null,
        CancellationToken cancellationToken = default
    )
    {
        // Sends through the queue and then waits for the first message accepted by the receive
        // options' filter. The combined token is written back into the options so that cancelling
        // either token also ends the awaiter. Messages that arrive before the send completes are
        // not matched, because Receive stays false until then.
        ThrowIfDisposed();

        receiveOptions ??= new ReceiveOptions();
        receiveOptions.Receive = false;

        using var combinedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(receiveOptions.CancellationToken, cancellationToken);
        cancellationToken = receiveOptions.CancellationToken = combinedCancellationTokenSource.Token;

        var messageAwaiter = DoReceive(receiveOptions);

        try
        {
            await SendAsync(message, cancellationToken).ConfigureAwait(false);
            receiveOptions.Receive = true;
            messageAwaiter.Initialize();

            return await messageAwaiter.AsTask(cancellationToken).ConfigureAwait(false);
        }
        catch (Exception)
        {
            messageAwaiter.Dispose();
            throw;
        }
    }

    /// <inheritdoc />
    public async Task SendInstantlyAsync(WebSocketMessage message, CancellationToken cancellationToken = default)
    {
        // Bypasses the queue and sends directly on the current connection's socket. Unlike
        // SendAsync it does not wait for a connection: it throws when the client is not in the
        // connected state.
        ThrowIfDisposed();

        using var abortTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, TerminationToken);
        cancellationToken = abortTokenSource.Token;

        if (_stateContext.State is not WebSocketConnectedState connectedState)
        {
            throw new InvalidOperationException("Client not connected.");
        }

        var messageType = message.IsText ? WebSocketMessageType.Text : WebSocketMessageType.Binary;
        var messageFlags = WebSocketMessageFlags.EndOfMessage;
        var messageSegment = message.Data;

        Logger.LogDebug("Sending instant {MessageType} message of size {Size} bytes", message.IsText ? "text" : "binary", message.Data.Count);
        await connectedState.Receive.Socket.SendAsync(messageSegment, messageType, messageFlags, cancellationToken).ConfigureAwait(false);
    }

    /// <inheritdoc />
    public async Task<WebSocketMessage> SendInstantlyAndReceiveAsync(
        WebSocketMessage message, ReceiveOptions? receiveOptions = null,
        CancellationToken cancellationToken = default
    )
    {
        // Same pattern as SendAndReceiveAsync but with a direct send. The awaiter is disposed in
        // every outcome, including success, because it lives in the finally block.
        ThrowIfDisposed();

        receiveOptions ??= new ReceiveOptions();
        receiveOptions.Receive = false;
        WebSocketMessageAwaiter? messageAwaiter = default;
        using var combinedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(receiveOptions.CancellationToken, cancellationToken);
        cancellationToken = receiveOptions.CancellationToken = combinedCancellationTokenSource.Token;

        try
        {
            messageAwaiter = DoReceive(receiveOptions);
            await SendInstantlyAsync(message, cancellationToken).ConfigureAwait(false);
            receiveOptions.Receive = true;
            messageAwaiter.Initialize();

            return await messageAwaiter.AsTask(cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            messageAwaiter?.Dispose();
        }
    }

    /// <inheritdoc />
    public IWebSocketMessageAwaiter Receive(ReceiveOptions? options = null)
    {
        return DoReceive(options);
    }

    /// <summary>
    /// Entry point of the sending thread. It blocks that thread on the async send loop until the
    /// loop exits.
    /// </summary>
    private void Send()
    {
        SendAsync().Wait(CancellationToken.None);
    }

    /// <summary>
    /// Creates and registers one message awaiter. The response timeout falls back to the client's
    /// ResponseTimeout when the options give none. The filter also requires options.Receive, which
    /// callers flip to delay matching. If registration throws, the awaiter is unregistered and
    /// disposed before rethrowing.
    /// </summary>
    internal WebSocketMessageAwaiter DoReceive(ReceiveOptions? options = null)
    {
        ThrowIfDisposed();

        options ??= new ReceiveOptions();

        var responseTimeout = options.ResponseTimeout ?? ResponseTimeout;
        WebSocketMessageAwaiter? awaiter = default;

        try
        {
            awaiter = new WebSocketMessageAwaiter(
                responseTimeout, options.CancellationToken, socketMessage => options.Receive && options.Filter(socketMessage
                ), options.IsExclusive, options.IsPrivate
            ) { Priority = options.Priority };

            _messageAwaiters.Add(awaiter);
        }
        catch (Exception)
        {
            if (awaiter != null)
            {
                _messageAwaiters.Remove(awaiter);
                awaiter.Dispose();
            }

            throw;
        }

        return awaiter;
    }

    #endregion


    #region Threads

    /// <summary>
    /// Sending thread loop. It waits for queued requests and sends them one at a time, in order, on
    /// whatever connection is current. Requests stay queued while the client is disconnected and go
    /// out once it reconnects. Cancellation of the termination token ends the loop.
    /// </summary>
    private async Task SendAsync()
    {
        Logger.LogDebug("Send thread is starting ...");

        while (!TerminationToken.IsCancellationRequested)
        {
            try
            {
                // False means the writer was completed. Otherwise at least one request is waiting.
                if (!await _sendChannel.Reader.WaitToReadAsync(TerminationToken).ConfigureAwait(false))
                {
                    continue;
                }

                // remove cancelled requests from the queue
                while (_sendChannel.Reader.TryPeek(out var sendRequest))
                {
                    if (sendRequest.IsCanceled)
                    {
                        _sendChannel.Reader.TryRead(out _);
                        continue;
                    }

                    // Blocks this thread until the client is connected. When the termination token
                    // fires, this throws, which ends the loop through the outer catch.
                    var connectedState = (WebSocketConnectedState)WaitForState(state => state is WebSocketConnectedState, TerminationToken
                    );

                    var message = sendRequest.Message;
                    var messageType = message.IsText ? WebSocketMessageType.Text : WebSocketMessageType.Binary;
                    var messageFlags = WebSocketMessageFlags.EndOfMessage;
                    var messageSegment = message.Data;

                    try
                    {
                        SynchronizationContext.SetSynchronizationContext(SynchronizationContext.Current);
                        await connectedState.Receive.Socket.SendAsync(messageSegment, messageType, messageFlags, TerminationToken
                        ).ConfigureAwait(false);
                    }
                    catch (OperationCanceledException ex)
                    {
                        // On termination the request is reported cancelled. The next WaitForState
                        // then throws and ends the loop.
                        sendRequest.Completion.TrySetCanceled(ex.CancellationToken);
                    }
                    catch (Exception ex) when (ex is not OperationCanceledException)
                    {
                        Logger.LogError(ex, "Failed to send the message");
                        sendRequest.Completion.TrySetException(ex);
                    }

                    _sendChannel.Reader.TryRead(out _);
                    // A TaskCompletionSource accepts only the first result, so this does nothing
                    // when the request was already faulted or cancelled above.
                    sendRequest.Completion.TrySetResult();
                }
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                // Other errors are logged and the loop continues with the next wait.
                Logger.LogError(ex, "An error has occured in Send thread");
            }
        }

        Logger.LogDebug("Send thread stopped");
    }

    private void Ping()
    {
        PingAsync().Wait(CancellationToken.None);
    }

    /// <summary>
    /// Disarms the timer with infinite times. False means the timer is already disposed, which
    /// tells the ping loop to stop.
    /// </summary>
    private bool TryResetPingPongTimer()
    {
        if (_pingTimer.IsDisposed)
        {
            return false;
        }

        try
        {
            _pingTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            return true;
        }
        catch (ObjectDisposedException)
        {
            return false;
        }
    }

    /// <summary>
    /// Arms a single shot after dueTime. emitEvent is passed through to the timer. False means the
    /// timer is already disposed.
    /// </summary>
    private bool TrySetPingPongTimer(TimeSpan dueTime, bool emitEvent = true)
    {
        if (_pingTimer.IsDisposed)
        {
            return false;
        }

        try
        {
            _pingTimer.Change(dueTime, Timeout.InfiniteTimeSpan, emitEvent);
            return true;
        }
        catch (ObjectDisposedException)
        {
            return false;
        }
    }

    /// <summary>
    /// Keep-alive loop. While connected, it sends a ping, arms the timer for one interval, and
    /// waits for the timer to elapse, change or be disposed, or for termination. If no message of
    /// any kind arrived after the ping was sent, the connection counts as dead and is
    /// force-reconnected, or closed when reconnection is off. For example, with a 5-second
    /// interval, a message arriving 2 seconds after the ping keeps the connection, and silence for
    /// the full 5 seconds triggers recovery.
    /// </summary>
    private async Task PingAsync()
    {
        Logger.LogDebug("Ping thread is starting ...");

        var pingTimerUpdated = new ManualResetEvent(false);

        try
        {
            // Every timer notification sets the same event, so any change, expiry or disposal
            // wakes the wait below.
            void OnPingTimerElapsed(object? o, object? context) => pingTimerUpdated.TrySet();
            void OnPingTimerChanged(object? o, EventArgs args) => pingTimerUpdated.TrySet();
            void OnPingTimerDisposing(object? o, EventArgs args) => pingTimerUpdated.TrySet();
            void OnPingTimerDisposed(object? o, EventArgs args) => pingTimerUpdated.TrySet();

            // Written by the receiving thread through Message and read by this thread after the
            // wait.
            DateTime? lastMessageAt = null;

            void OnMessage(object? o, WebSocketMessage message)
            {
                lastMessageAt = DateTime.UtcNow;
            }

            _pingTimer.Elapsed += OnPingTimerElapsed;
            _pingTimer.Changed += OnPingTimerChanged;
            _pingTimer.Disposing += OnPingTimerDisposing;
            _pingTimer.Disposed += OnPingTimerDisposed;
            Message += OnMessage;

            while (!TerminationToken.IsCancellationRequested)
            {
                try
                {
                    if (PingInterval is { } pingInterval)
                    {
                        var connectedState = (WebSocketConnectedState)WaitForState(state => state is WebSocketConnectedState, TerminationToken
                        );

                        if (!TryResetPingPongTimer())
                        {
                            break;
                        }

                        // Cleared before the ping is sent, so only notifications from this cycle
                        // end the wait.
                        pingTimerUpdated.Reset();

                        // The ping goes straight to the socket instead of through the send queue,
                        // so queued traffic cannot delay it.
                        await connectedState.Receive.Socket.SendAsync(
                            WebSocketMessage.Ping.Data, WebSocketMessageType.Text, WebSocketMessageFlags.EndOfMessage, TerminationToken
                        ).ConfigureAwait(false);

                        var pingSentAt = DateTime.UtcNow;

                        // Armed without emitting the change notification, so arming the timer does
                        // not wake the wait straight away.
                        if (!TrySetPingPongTimer(pingInterval, emitEvent: false))
                        {
                            break;
                        }

                        // Index 0 is termination. The continue then ends the loop at the while
                        // condition.
                        var waitHandleIndex = WaitHandleHelper.WaitAny(TerminationToken.WaitHandle, pingTimerUpdated);

                        if (waitHandleIndex == 0)
                        {
                            continue;
                        }

                        // Any message counts, not only a pong. A message timestamped before the
                        // ping was sent does not count.
                        if (lastMessageAt == null || lastMessageAt < pingSentAt)
                        {
                            Logger.LogInformation("No message received for {PingInterval}ms", pingInterval.TotalMilliseconds);

                            if (Reconnect)
                            {
                                Logger.LogInformation("Force reconnecting");
                                // Awaited on this thread, which then waits for Connected again on
                                // the next pass.
                                await ForceReconnectAsync(TerminationToken).ConfigureAwait(false);
                                continue;
                            }

                            Logger.LogInformation("Closing connection as reconnecting is disabled");

                            try
                            {
                                var closeStatus = WebSocketCloseStatus.Empty;
                                var disconnectRequest = WebSocketCloseRequest.ByUser(closeStatus, $"No message received for {pingInterval.TotalMilliseconds}ms.");

                                await CloseAsync(disconnectRequest).ConfigureAwait(false);
                                break;
                            }
                            catch (Exception) { break; }
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "An error has occured in Ping thread");
                }
            }

            // Detached before the thread ends so the timer and the Message event keep no
            // references to this loop.
            _pingTimer.Elapsed -= OnPingTimerElapsed;
            _pingTimer.Changed -= OnPingTimerChanged;
            _pingTimer.Disposing -= OnPingTimerDisposing;
            _pingTimer.Disposed -= OnPingTimerDisposed;
            Message -= OnMessage;

            Logger.LogDebug("Ping thread stopped");
        }
        finally
        {
            pingTimerUpdated.Dispose();
        }
    }

    #endregion


    #region State

    /// <summary>
    /// Blocks the calling thread until the current state satisfies the condition, then returns the
    /// state seen under the lock. The state may change again right after this returns. Throws
    /// OperationCanceledException when any given token is cancelled first.
    /// </summary>
    internal WebSocketStateBase WaitForState(Func<WebSocketStateBase, bool> condition, params CancellationToken[] cancellationTokens)
    {
        Guard.IsNotNull(condition, nameof(condition));

        using var linkedCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokens);
        var cancellationToken = linkedCancellationTokenSource.Token;
        using var stateChangedSignal = new ManualResetEvent(false);

        void OnStateChanged(StateTransition<WebSocketStateBase, WebSocketState> transition)
        {
            stateChangedSignal.TrySet();
        }

        // Subscribed before the first check, so a transition between checking and waiting still
        // sets the signal and is not missed.
        _stateContext.StateChanged += OnStateChanged;

        try
        {
            var isConditionMet = false;
            WebSocketStateBase state = null!;

            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();

                lock (_stateContext)
                {
                    if (condition(_stateContext.State))
                    {
                        state = _stateContext.State;
                        isConditionMet = true;
                    }
                }

                if (isConditionMet)
                {
                    break;
                }

                // Index 0 is a state change. The signal is reset and the condition is checked
                // again against the new state.
                var waitHandleIndex = WaitHandleHelper.WaitAny(stateChangedSignal, cancellationToken.WaitHandle);

                if (waitHandleIndex == 0)
                {
                    stateChangedSignal.Reset();
                    continue;
                }

                // Rethrows from the original token that fired, so the exception carries that token
                // rather than the internal linked one.
                foreach (var token in cancellationTokens)
                {
                    token.ThrowIfCancellationRequested();
                }
            }

            return state;
        }
        finally
        {
            _stateContext.StateChanged -= OnStateChanged;
        }
    }

    #endregion
}
