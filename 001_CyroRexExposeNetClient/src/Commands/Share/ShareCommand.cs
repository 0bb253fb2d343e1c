/*
 * Runs a share session: it opens a control WebSocket to the Expose server, authenticates once the
 * socket is open, and serves proxy requests the server sends, until stopped. RunAsync builds one
 * socket client per loop pass and waits on a per-pass TaskCompletionSource, which the local event
 * handlers and a cancellation registration complete, cancel or fault. A clean Exit or Lost
 * disconnect completes that source, so the loop builds a fresh client unless the linked token is
 * cancelled. An interceptor-requested restart faults the source and the loop goes round again.
 * Dispose cancels the termination source, which ends any RunAsync in progress.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using CyroRex.Expose.Net.Client.Exceptions;
using CyroRex.Expose.Net.Client.Messages.Response;
using CyroRex.Extensions.Diagnostics.HealthChecks;
using CyroRex.WebSockets;
using Nito.Disposables.Internals;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net.Client.Commands.Share
{
    /// <summary>
    /// Runs the share loop and stops it on Dispose; each ShareCommand has its own termination
    /// source and proxy manager.
    /// </summary>
    public sealed class ShareCommand : IAsyncCommand<ShareCommandArgs>, IDisposable
    {
        /// <summary>
        /// Delay between the socket reaching Open and the first authentication call, applied
        /// through ct.WaitAsync in the state-change handler.
        /// </summary>
        private static readonly TimeSpan AuthenticatePeriod = TimeSpan.FromMilliseconds(milliseconds: 1000);

        /// <summary>
        /// Cancelled by Dispose; its token is linked into every RunAsync call, so disposing ends a
        /// running share.
        /// </summary>
        private readonly CancellationTokenSource _terminationTokenSource;
        private readonly ILoggerFactory _loggerFactory;
        /// <summary>
        /// Built once in the constructor from the options and shared by every loop pass; it carries
        /// out CreateProxy requests for authenticated clients.
        /// </summary>
        private readonly ExposeProxyManager _proxyManager;
        private readonly IStringLocalizer _stringLocalizer;
        /// <summary>
        /// Shallow copy of the caller's data, or null, passed with every health report so later
        /// changes to the caller's dictionary do not reach the reports.
        /// </summary>
        private readonly Dictionary<string, object>? _healthCheckData;
        private bool _disposed;

        /// <inheritdoc cref="ExposeSocketClient.Authenticated"/>
        public event EventHandler<ShareAuthenticated>? Authenticated;

        /// <summary>
        /// Same as the full constructor with no extra health-check data.
        /// </summary>
        public ShareCommand(
            ShareCommandOptions options,
            IEnumerable<IShareCommandInterceptor> interceptors,
            IStringLocalizer stringLocalizer,
            ILocalizedHealthCheckReporter localizedHealthCheckReporter,
            ILoggerFactory loggerFactory)
            : this(
                  options,
                  interceptors,
                  stringLocalizer,
                  localizedHealthCheckReporter,
                  healthCheckData: null,
                  loggerFactory)
        {
        }

        public ShareCommand(
            ShareCommandOptions options,
            IEnumerable<IShareCommandInterceptor> interceptors,
            IStringLocalizer stringLocalizer,
            ILocalizedHealthCheckReporter localizedHealthCheckReporter,
            IDictionary<string, object>? healthCheckData,
            ILoggerFactory loggerFactory)
        {
            // Arguments are checked before any field is set; loggerFactory is checked on its own
            // line before it is used to build the proxy manager and logger.
            Guard.IsNotNull(localizedHealthCheckReporter);
            Guard.IsNotNull(stringLocalizer);
            Guard.IsNotNull(options);

            Url = options.Url;
            Proxy = options.Proxy;
            _loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
            // The source is owned by this instance and is only cancelled and disposed in Dispose.
            _terminationTokenSource = new CancellationTokenSource();
            TerminationToken = _terminationTokenSource.Token;
            _proxyManager = CreateExposeProxyManager(options, loggerFactory);
            Logger = loggerFactory.CreateLogger<ShareCommand>();
            Interceptors = new ShareCommandInterceptors(interceptors);
            HealthCheckReporter = localizedHealthCheckReporter;
            // Copying detaches the stored data from the caller's dictionary; a null argument
            // leaves the field null, and the reporter then receives null data.
            _healthCheckData = healthCheckData is not null ? new Dictionary<string, object>(healthCheckData) : default;
            _stringLocalizer = stringLocalizer;
        }

        public Uri Url { get; }

        public ShareCommandInterceptors Interceptors { get; }

        private ILocalizedHealthCheckReporter HealthCheckReporter { get; }

        private CancellationToken TerminationToken { get; }

        private IWebProxy? Proxy { get; }

        private ILogger Logger { get; }

        /// <summary>
        /// Blocks until the share ends: returns normally only when the linked token is cancelled
        /// between passes, and otherwise throws the exception or cancellation that ended the last
        /// pass.
        /// </summary>
        public async Task RunAsync(ShareCommandArgs args, CancellationToken stoppingToken = default)
        {
            Guard.IsNotNull(args);

            // At most one subdomain is accepted; a null list or an empty list passes, and
            // AuthenticateAsync then authenticates with no subdomain.
            if (args.Subdomains?.Count > 1)
            {
                throw new ArgumentException($"Invalid number of subdomains.", nameof(args));
            }

            using CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(TerminationToken, stoppingToken);

            // Cancelled by Dispose, by the caller's stoppingToken, by URL invalidation or by a
            // state-change interceptor; since the while condition checks this token, any of these
            // ends the loop rather than restarting it.
            var ct = cts.Token;
            bool restart;

            do
            {
                // Every pass starts with no restart request, its own completion source and an
                // empty result list; the handlers below capture these per-pass values.
                restart = false;
                var taskCompletionSource = new TaskCompletionSource();
                var authenticateResults = new List<AuthenticateResult>();

                // Disposed at the end of each pass, including a continue. The checks go from the
                // most specific source to the linked one, so a Dispose that happens together with
                // a stoppingToken cancellation is reported with the termination token.
                await using CancellationTokenRegistration registration = ct.Register(() =>
                {
                    if (TerminationToken.IsCancellationRequested)
                    {
                        Logger.LogDebug(message: "Share command received termination request");
                        taskCompletionSource.TrySetCanceled(TerminationToken);

                        return;
                    }

                    if (stoppingToken.IsCancellationRequested)
                    {
                        Logger.LogDebug(message: "Share command received stopping request");
                        taskCompletionSource.TrySetCanceled(stoppingToken);

                        return;
                    }

                    if (ct.IsCancellationRequested)
                    {
                        Logger.LogDebug(message: "Share command received cancellation request");
                        taskCompletionSource.TrySetCanceled(ct);
                    }
                });

                // Builds the control URL from the base Url with the auth token and client version
                // as query parameters, then lets the interceptors replace or wrap it; the result
                // can be cast to Uri and can signal invalidation.
                var exposeUrl = await Interceptors.ClientCreatingAsync(
                    url: SocketUriBuilder.From(Url)
                        .WithPath("/expose/control")
                        .WithQueryParameter("authToken", args.AuthToken)
                        .WithQueryParameter("version", Constants.Version.ToString())
                        .Build(),
                    new ClientCreatingInterceptorContext(args.SharedUrl, args.Subdomains, args.ServerHost, args.AuthToken, args.Items),
                    ct).ConfigureAwait(false);

                // An invalidated URL cancels the linked source. That cancels this pass's wait and
                // also ends the loop, because the while condition checks the same token.
                var exposeUrlInvalidatedHandler = new EventHandler((sender, e) =>
                {
                    Logger.LogDebug(message: "Expose Socket Client URL invalidated");
                    cts.TryCancel();
                });
                // The subscription ends with the pass, so an old URL cannot cancel a later pass.
                using var exposeUrlInvalidatedSubscription = exposeUrl.OnInvalidated(exposeUrlInvalidatedHandler);
                var socketClient = CreateExposeSocketClient(
                        (Uri)exposeUrl,
                        args.KeepAliveInterval,
                        args.ReconnectPolicy,
                        args.ResponseTimeout,
                        Proxy,
                        _loggerFactory);
                // The handlers are local functions bound to this pass's completion source, result
                // list and restart flag, and they are removed again in the finally below.
                socketClient.StateChanged += HandleSocketClientStateChangedAsync;
                socketClient.Received += HandleSocketClientReceivedAsync;
                socketClient.Reconnecting += HandleSocketClientReconnectingAsync;
                socketClient.Disconnected += HandleSocketClientDisconnectedAsync;

                try
                {
                    try
                    {
                        Logger.LogDebug(message: "Starting socket client");
                        socketClient.Start();
                        // The pass waits here until a handler or the cancellation registration
                        // completes, cancels or faults the source.
                        await taskCompletionSource.Task.ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        // Only set by the authentication-error path when an interceptor asks for a
                        // restart. continue runs the finally, which closes and disposes this
                        // client, and then checks the loop condition.
                        if (restart)
                        {
                            Logger.LogDebug(ex, message: "Restarting socket client");
                            continue;
                        }

                        throw;
                    }
                }
                finally
                {
                    // Handlers are removed before closing, so events raised during CloseAsync do
                    // not reach this pass's already finished completion source.
                    socketClient.Disconnected -= HandleSocketClientDisconnectedAsync;
                    socketClient.Reconnecting -= HandleSocketClientReconnectingAsync;
                    socketClient.Received -= HandleSocketClientReceivedAsync;
                    socketClient.StateChanged -= HandleSocketClientStateChangedAsync;
                    try
                    {
                        Logger.LogDebug(message: "Socket client is closing the connection");
                        // CancellationToken.None lets the close run even when the linked token has
                        // already been cancelled; a failed close is only logged, so the pass's own
                        // result or exception still decides what RunAsync does.
                        await socketClient.CloseAsync(CancellationToken.None).ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex, message: "Failed to close socket connection");
                    }
                    finally
                    {
                        Logger.LogDebug(message: "Socket client is disposing");
                        // Always runs, even when the close throws, so every pass disposes its own
                        // client.
                        socketClient.Dispose();
                    }
                }

                // Reacts to connection state changes: runs the interceptors, authenticates on Open
                // and forgets earlier results when leaving Open. Any exception ends the pass
                // through the completion source.
                async Task HandleSocketClientStateChangedAsync(object? sender, WebSocketStateChange stateChange, CancellationToken cancellationToken)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        taskCompletionSource.TrySetCanceled(cancellationToken);

                        return;
                    }

                    try
                    {
                        var client = (ExposeSocketClient)sender!;
                        // The callback cancels the linked source, so an interceptor can end the
                        // whole RunAsync, not only this pass.
                        var context = new ClientStateChangedInterceptorContext(() =>
                        {
                            cts.TryCancel();
                        }, stateChange, args.Items);
                        Logger.LogDebug(message: "Invoking client state changed interceptors for change from '{OldState}' to '{NewState}'", stateChange.OldState, stateChange.NewState);
                        Interceptors.ClientStateChanged(context);
                        Logger.LogDebug(message: "Invoked client state changed interceptors for change from '{OldState}' to '{NewState}'", stateChange.OldState, stateChange.NewState);
                        // Authentication runs on every transition into Open, so each reconnect
                        // authenticates again.
                        if (stateChange.NewState == WebSocketState.Open)
                        {
                            Logger.LogDebug(message: "Connected. Waiting {Timeout} to perform authentication to Expose Server ...", AuthenticatePeriod);
                            await ct.WaitAsync(AuthenticatePeriod).ConfigureAwait(false);
                            IReadOnlyList<AuthenticateResult> results;
                            try
                            {
                                results = await AuthenticateAsync(
                                    client,
                                    args.SharedUrl,
                                    args.Subdomains,
                                    args.ServerHost,
                                    ct).ConfigureAwait(false);
                            }
                            catch (Exception ex)
                            {
                                // Cancellation is rethrown and reaches the outer catch, which
                                // cancels the pass instead of asking the interceptors.
                                if (ex is OperationCanceledException)
                                {
                                    Logger.LogDebug(message: "Authentication to Expose Server was canceled");
                                    throw;
                                }

                                Logger.LogError(ex, message: "An error has occured during authentication to Expose Server");

                                var errorContext = new AuthenticationErrorInterceptorContext(
                                    args.SharedUrl,
                                    args.Subdomains,
                                    args.ServerHost,
                                    args.Items.ToImmutableDictionary());

                                Logger.LogDebug(message: "Invoking {Count} authentication error interceptors", Interceptors.Count());

                                // The interceptors decide what follows the failure; the checks
                                // below are ordered by priority, Restart first.
                                var handleResult = await Interceptors.OnAuthenticationErrorAsync(ex, errorContext, ct).ConfigureAwait(false);

                                Logger.LogDebug(message: "Authentication error interceptor handle result: {HandleResult}. Restart = {Restart}, Reconnect = {Reconnect}, ForceReconnect = {ForceReconnect}, ", handleResult.IsHandled, handleResult.Restart, handleResult.Reconnect, handleResult.ForceReconnect);

                                // A restart is requested by faulting the pass: the exception is
                                // caught below, the completion source is faulted, and RunAsync
                                // sees restart and continues with a new client.
                                if (handleResult is not null && handleResult.IsHandled && handleResult.Restart)
                                {
                                    restart = true;
                                    throw handleResult.Exception;
                                }

                                // ForceReconnect takes priority over Reconnect; Reconnect calls
                                // Start again on the same client.
                                if (handleResult is not null && handleResult.IsHandled && handleResult.ForceReconnect)
                                {
                                    client.ForceReconnect();
                                }
                                else if (handleResult is not null && handleResult.IsHandled && handleResult.Reconnect)
                                {
                                    client.Start();
                                }
                                else if (!handleResult.IsHandled && ex is TimeoutException)
                                {
                                    client.ForceReconnect();
                                }
                                else if (!handleResult.IsHandled || handleResult.Exception != handleResult.OriginalException)
                                {
                                    throw handleResult.Exception;
                                }

                                return;
                            }

                            // A cancellation during authentication stops the code here, before any
                            // Authenticated event is raised.
                            ct.ThrowIfCancellationRequested();

                            foreach (var result in results)
                            {
                                var authenticated = new ShareAuthenticated(args.SharedUrl, result.Subdomain, result.ServerHost);
                                Authenticated?.Invoke(this, authenticated);
                                // Recorded results are what the CreateProxy branch checks when
                                // matching a message's ClientId.
                                authenticateResults.Add(result);
                            }
                        }
                        else if (stateChange.OldState == WebSocketState.Open)
                        {
                            // Leaving Open drops the earlier authentication, so CreateProxy
                            // messages are refused until the next Open authenticates again.
                            authenticateResults.Clear();
                        }
                    }
                    catch (OperationCanceledException ex)
                    {
                        taskCompletionSource.TrySetCanceled(ex.CancellationToken);
                    }
                    catch (Exception ex)
                    {
                        taskCompletionSource.TrySetException(ex);
                    }
                }

                // Handles server messages. Info, warning and error texts are logged, and a
                // SubdomainTaken message faults the pass, so RunAsync throws
                // SubdomainTakenException. Messages of other types, and a null message, are
                // ignored.
                async Task HandleSocketClientReceivedAsync(object? sender, ClientMessageReceived received, CancellationToken cancellationToken)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        taskCompletionSource.TrySetCanceled(cancellationToken);

                        return;
                    }

                    try
                    {
                        if (received.Message is not null)
                        {
                            Logger.LogDebug(message: "Received Expose event '{EventName}'", received.Message.Event);
                        }

                        switch (received.Message)
                        {
                            case InfoResponseMessage infoResponseMessage:
                                Logger.LogInformation(infoResponseMessage.Data.Message);
                                break;
                            case WarningResponseMessage warningResponseMessage:
                                Logger.LogWarning(warningResponseMessage.Data.Message);
                                break;
                            case ErrorResponseMessage errorResponseMessage:
                                Logger.LogError(errorResponseMessage.Data.Message);
                                break;
                            case SubdomainTakenResponseMessage subdomainTakenResponseMessage:
                                throw new SubdomainTakenException();
                            case SetMaximumConnectionLengthResponseMessage setMaximumConnectionLengthResponseMessage:
                                // The length is read as seconds, e.g. 3600 is logged as 01:00:00.
                                var timeSpan = TimeSpan.FromSeconds(setMaximumConnectionLengthResponseMessage.Data.Length);
                                Logger.LogWarning(message: "Remaining time: {RemainingTime}", timeSpan);
                                break;
                            case CreateProxyResponseMessage createProxyResponseMessage:
                                // A proxy is only started for a ClientId returned by
                                // authentication on the current connection; otherwise the message
                                // is only logged.
                                if (authenticateResults?.FirstOrDefault(i => i.ClientId == createProxyResponseMessage.Data.ClientId) is null)
                                {
                                    Logger.LogWarning(message: "Client is not authenticated");
                                }
                                else
                                {
                                    try
                                    {
                                        var createProxyOptions = CreateProxyOptions.From(createProxyResponseMessage.Data);

                                        Logger.LogDebug(
                                            message: "Starting proxy for request '{RequestId}' to '{Host}'",
                                            createProxyResponseMessage.Data.RequestId,
                                            createProxyResponseMessage.Data.Host);

                                        var createProxyStopWatch = System.Diagnostics.Stopwatch.StartNew();

                                        // Awaited inside the handler, so the handler returns only
                                        // after this proxy finishes or fails.
                                        await _proxyManager.CreateProxyAsync(
                                            createProxyResponseMessage.Data.ClientId,
                                            args.SharedUrl,
                                            args.Router,
                                            createProxyOptions,
                                            ct)
                                            .ConfigureAwait(false);

                                        createProxyStopWatch.Stop();

                                        Logger.LogDebug(
                                            message: "Completed proxy for request '{RequestId}' to '{Host} in {ElapsedMilliseconds}ms",
                                            createProxyResponseMessage.Data.RequestId,
                                            createProxyResponseMessage.Data.Host,
                                            createProxyStopWatch.ElapsedMilliseconds);
                                    }
                                    catch (OperationCanceledException)
                                    {
                                        // Ignore
                                    }
                                    catch (Exception ex)
                                    {
                                        Logger.LogError(ex, message: "Create proxy failed");
                                    }
                                }

                                break;
                        }
                    }
                    catch (OperationCanceledException ex)
                    {
                        taskCompletionSource.TrySetCanceled(ex.CancellationToken);
                    }
                    catch (Exception ex)
                    {
                        taskCompletionSource.TrySetException(ex);
                    }
                }

                // Only reports health: a manual reconnect is reported as degraded and an
                // error-caused one as unhealthy, with the exception's messages. Other retry
                // reasons report nothing and the pass keeps waiting.
                Task HandleSocketClientReconnectingAsync(object? sender, ReconnectionInfo info, CancellationToken cancellationToken)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        taskCompletionSource.TrySetCanceled(cancellationToken);
                        return Task.CompletedTask;
                    }

                    try
                    {
                        if (info.IsManual)
                        {
                            HealthCheckReporter?.ReportDegraded(
                                localize: _ => _stringLocalizer["ReconnectingByUser"],
                                data: _healthCheckData);
                        }
                        else if (info.RetryReason.Type == DisconnectionType.Error)
                        {
                            var message = info.RetryReason.Exception.GetMessagesAsString();

                            HealthCheckReporter?.ReportUnhealthy(
                                localize: _ => _stringLocalizer["ReconnectingByError", message],
                                exception: info.RetryReason.Exception,
                                data: _healthCheckData);
                        }
                    }
                    catch (Exception ex)
                    {
                        taskCompletionSource.TrySetException(ex);
                    }

                    return Task.CompletedTask;
                }

                // Exit and Lost complete the pass normally, so the loop builds a new client unless
                // the linked token is cancelled. An Error disconnect only reports unhealthy and
                // does not complete the pass.
                Task HandleSocketClientDisconnectedAsync(object? sender, DisconnectionInfo info, CancellationToken cancellationToken)
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        taskCompletionSource.TrySetCanceled(cancellationToken);
                        return Task.CompletedTask;
                    }

                    try
                    {
                        if (info.Type == DisconnectionType.Exit)
                        {
                            _ = taskCompletionSource.TrySetResult();
                        }
                        else if (info.Type == DisconnectionType.Lost)
                        {
                            _ = taskCompletionSource.TrySetResult();
                        }
                        else if (info.Type == DisconnectionType.Error)
                        {
                            var message = info.Exception.GetMessagesAsString();

                            HealthCheckReporter?.ReportUnhealthy(
                                localize: _ => _stringLocalizer["DisconnectedByError", message],
                                info.Exception,
                                data: _healthCheckData);
                        }
                    }
                    catch (Exception ex)
                    {
                        taskCompletionSource.TrySetException(ex);
                    }

                    return Task.CompletedTask;
                }

            } while (!cts.Token.IsCancellationRequested);
        }

        /// <summary>
        /// Authenticates once for each distinct non-null subdomain, compared without case, in
        /// order. For example ["App","app"] gives one call with "App", and [null] or an empty list
        /// gives one call with a null name.
        /// </summary>
        private async Task<IReadOnlyList<AuthenticateResult>> AuthenticateAsync(
            ExposeSocketClient client,
            Uri sharedUrl,
            IReadOnlyList<string?>? subdomains,
            string? serverHost,
            CancellationToken cancellationToken = default)
        {
            // The ?? fallback means names is never null here, only possibly empty.
            IReadOnlyList<string?>? names = subdomains?.Distinct(StringComparer.OrdinalIgnoreCase).WhereNotNull().ToArray() ?? Array.Empty<string?>();
            if (names.Count == 0)
            {
                // A single null entry makes the loop authenticate once without a subdomain, so the
                // result list is never empty unless a call throws.
                names = new List<string?>(1) { default };
            }

            var authenticateResults = new List<AuthenticateResult>(names.Count);
            foreach (var name in names)
            {
                // Calls run one after another, and the first failure ends the method, discarding
                // results gathered so far.
                var authenticateResult = await client.AuthenticateAsync(sharedUrl, name, serverHost, cancellationToken).ConfigureAwait(false);
                authenticateResults.Add(authenticateResult);
            }

            return authenticateResults;
        }

        /// <summary>
        /// Cancels the termination source, which cancels any running pass through its registration,
        /// and then disposes it. Calls after the first return early.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                // Cancel comes before Dispose so the registrations run while the source is still
                // valid.
                _terminationTokenSource.Cancel();
                _terminationTokenSource.Dispose();
            }
            catch (ObjectDisposedException)
            {
                // Ignore
            }

            _disposed = true;
        }

        /// <summary>
        /// Creates one control client per pass with reconnection turned on; the retry behaviour,
        /// keep-alive, response timeout and proxy come from the caller's arguments.
        /// </summary>
        private static ExposeSocketClient CreateExposeSocketClient(
            Uri serverUrl,
            TimeSpan keepAliveInterval,
            RetryPolicy reconnectPolicy,
            TimeSpan responseTimeout,
            IWebProxy? proxy,
            ILoggerFactory loggerFactory)
        {
            return new ExposeSocketClient(
                new ExposeSocketClientOptions(serverUrl)
                {
                    Reconnect = true,
                    ReconnectPolicy = reconnectPolicy,
                    KeepAliveInterval = keepAliveInterval,
                    ResponseTimeout = responseTimeout,
                    Proxy = proxy
                },
                loggerFactory);
        }

        /// <summary>
        /// Creates the proxy manager from the base URL, the deny-response factory and the proxy in
        /// the options.
        /// </summary>
        private static ExposeProxyManager CreateExposeProxyManager(ShareCommandOptions options, ILoggerFactory loggerFactory)
        {
            return new ExposeProxyManager(
                new ExposeProxyManagerOptions
                {
                    Url = options.Url,
                    DenyResponseMessageFactory = options.DenyResponseMessageFactory,
                    Proxy = options.Proxy
                },
                loggerFactory);
        }
    }
}
