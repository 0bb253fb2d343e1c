/*
 * Handles one forwarded HTTP request per call over a new control socket. The call connects and
 * registers with a request id and client id. It then waits for the server to send a request as
 * UTF-8 JSON, performs it through the shared HTTP client with the given router, and writes the raw
 * HTTP response back before closing. The awaiting code and the event handlers share one
 * TaskCompletionSource, and the first outcome set on it wins: response sent, failure, disconnect
 * or cancellation. A manager-owned termination token is linked into every call, so Dispose aborts
 * all calls still waiting and then disposes the HTTP client.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;
using CyroRex.Expose.Net.Client.Messages.Request;
using CyroRex.Expose.Net.Client.Routing;
using CyroRex.WebSockets;

namespace CyroRex.Expose.Net.Client;

internal sealed class ExposeProxyManager : IDisposable
{
    /// <summary>
    /// Cancelled by Dispose; its token is linked into each call, so disposal ends every pending
    /// wait.
    /// </summary>
    private readonly CancellationTokenSource _terminationTokenSource;
    private readonly ILoggerFactory _loggerFactory;
    /// <summary>
    /// Built once from the options and shared by all calls; the manager disposes it.
    /// </summary>
    private readonly ExposeHttpClient _httpClient;
    private bool _disposed;

    public ExposeProxyManager(ExposeProxyManagerOptions options, ILoggerFactory loggerFactory)
    {
        Guard.IsNotNull(options);

        Url = options.Url;
        Proxy = options.Proxy;

        _loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));

        var httpClientLogger = loggerFactory.CreateLogger<ExposeHttpClient>();
        var httpClientOptions = new ExposeHttpClientOptions
        {
            Url = options.Url,
            DenyResponseMessageFactory = options.DenyResponseMessageFactory,
            Proxy = options.Proxy,
        };
        _httpClient = new ExposeHttpClient(httpClientOptions, httpClientLogger);

        Logger = loggerFactory.CreateLogger<ExposeProxyManager>();

        _terminationTokenSource = new CancellationTokenSource();
        TerminationToken = _terminationTokenSource.Token;
    }

    public Uri Url { get; }

    internal CancellationToken TerminationToken { get; }

    private IWebProxy? Proxy { get; }

    private ILogger Logger { get; }

    /// <summary>
    /// Returns only after the response has been sent and the socket closed. It throws when
    /// connecting fails, the server disconnects, the request fails, or the caller's token or
    /// Dispose cancels the wait.
    /// </summary>
    public async Task CreateProxyAsync(string clientId, Uri sharedUrl, IExposeRouter router, CreateProxyOptions options, CancellationToken cancellationToken = default)
    {
        Guard.IsNotNullOrEmpty(clientId);
        Guard.IsNotNull(options);

        var url = SocketUriBuilder.From(Url)
            .WithPath("/expose/control")
            .Build();

        // Either the caller's token or manager disposal cancels this call.
        using var abortTokenSource = CancellationTokenSource.CreateLinkedTokenSource(TerminationToken, cancellationToken);
        using var socketClient = CreateSocketClient(url);

        var abortToken = abortTokenSource.Token;
        var tcs = new TaskCompletionSource();
        // Cancellation ends the wait as cancelled; TrySetCanceled leaves in place an outcome a
        // handler has already set.
        using var abortRegistration = abortToken.Register(() => tcs.TrySetCanceled(abortToken));

        var connectStopwatch = Stopwatch.StartNew();

        async Task OnClientReceivedAsync(object? sender, ClientMessageReceived clientMessageReceived, CancellationToken ct)
        {
            // Events that arrive after the client was disposed are ignored.
            if (socketClient.IsDisposed)
            {
                return;
            }

            try
            {
                var stopwatch = Stopwatch.StartNew();
                var sw = new Stopwatch();

                // The server's message holds the request as JSON text, which is decoded as UTF-8
                // and passed unparsed to the HTTP client.
                var requestJson = Encoding.UTF8.GetString(clientMessageReceived.WebSocketMessage.Data);

                sw.Restart();
                var response = await _httpClient.PerformRequestAsync(requestJson, sharedUrl, router, options, abortToken).ConfigureAwait(false);
                sw.Stop();

                Logger.LogDebug("HTTP request completed in {ElapsedMilliseconds}ms", sw.ElapsedMilliseconds);
                sw.Restart();

                var rawResponseBytes = Encoding.UTF8.GetBytes(response.RawHttpResponse);
                await socketClient.SendRawInstantlyAsync(rawResponseBytes, abortToken)
                    .ConfigureAwait(false);

                sw.Stop();

                Logger.LogDebug("Response sent over socket in {ElapsedMilliseconds}ms", sw.ElapsedMilliseconds);

                // Closed with CancellationToken.None so an abort cannot skip it; if this close
                // throws, the catch below fails the call even though the response was already
                // sent.
                await socketClient.CloseAsync(CancellationToken.None).ConfigureAwait(false);

                Logger.LogDebug("Proxy handler for request '{RequestId}' completed in {ElapsedMilliseconds}ms", options.RequestId, stopwatch.ElapsedMilliseconds);
                // Completing only after the close means the caller resumes with this side already
                // closed.
                tcs.TrySetResult();
            }
            catch (Exception ex)
            {
                // A cancellation keeps its own token so the caller sees a cancelled task rather
                // than a fault.
                if (ex is OperationCanceledException oce)
                {
                    tcs.TrySetCanceled(oce.CancellationToken);
                }
                else
                {
                    tcs.TrySetException(ex);
                }
            }
        }

        async Task OnStateChangedAsync(object? sender, WebSocketStateChange change, CancellationToken ct)
        {
            if (socketClient.IsDisposed)
            {
                return;
            }

            // Registration is sent only on the transition to Connected; other state changes are
            // ignored.
            if (change.NewState == WebSocketState.Connected)
            {
                connectStopwatch.Stop();

                Logger.LogDebug("Connecting to socket server took {ElapsedMilliseconds}ms", connectStopwatch.ElapsedMilliseconds);

                var registerRequest = new RegisterProxyRequestMessage(new RegisterProxyRequest
                {
                    RequestId = options.RequestId,
                    ClientId = clientId,
                });

                try
                {
                    var stopwatch = Stopwatch.StartNew();

                    await socketClient.SendInstantlyAsync(registerRequest, abortToken).ConfigureAwait(false);

                    stopwatch.Stop();

                    Logger.LogDebug("Register proxy took {ElapsedMilliseconds}ms", stopwatch.ElapsedMilliseconds);
                }
                catch (Exception ex)
                {
                    if (ex is OperationCanceledException oce)
                    {
                        tcs.TrySetCanceled(oce.CancellationToken);
                    }
                    else
                    {
                        tcs.TrySetException(ex);
                    }
                }
            }
        }

        Task OnDisconnectedAsync(object? sender, DisconnectionInfo info, CancellationToken ct)
        {
            // A failed connect or a close by the server ends the wait with an error, since no
            // reconnect follows. This call's own close is by user and leaves the wait to the
            // handler that sent the response.
            if (info.Type != DisconnectionType.ByUser)
            {
                tcs.TrySetException(info.Exception ?? new System.Net.WebSockets.WebSocketException(System.Net.WebSockets.WebSocketError.ConnectionClosedPrematurely));
            }

            return Task.CompletedTask;
        }

        try
        {
            // Handlers are attached before Start so no state change, message or disconnect raised
            // after Start is missed.
            socketClient.Received += OnClientReceivedAsync;
            socketClient.StateChanged += OnStateChangedAsync;
            socketClient.Disconnected += OnDisconnectedAsync;

            connectStopwatch.Start();
            socketClient.Start();

            // Wait for response
            await tcs.Task.ConfigureAwait(false);
        }
        finally
        {
            // Detached first so the close below and any late events can no longer touch the shared
            // completion source.
            socketClient.Received -= OnClientReceivedAsync;
            socketClient.StateChanged -= OnStateChangedAsync;
            socketClient.Disconnected -= OnDisconnectedAsync;

            try
            {
                Logger.LogDebug("Closing socket client connection");
                // Closes on every exit path, covering cancellations and failures where the receive
                // handler never closed. Errors are only logged, so they do not replace the call's
                // own result.
                await socketClient.CloseAsync(CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed to close socket client connection");
            }
        }
    }

    public void Dispose()
    {
        // A second Dispose returns early; the first cancels the termination source before
        // disposing it, so pending calls observe the cancellation.
        if (_disposed)
        {
            return;
        }

        try
        {
            _terminationTokenSource.Cancel();
            _terminationTokenSource.Dispose();
        }
        catch (ObjectDisposedException)
        {
        }

        _httpClient.Dispose();

        _disposed = true;
    }

    private ExposeSocketClient CreateSocketClient(Uri url)
    {
        // Each call gets its own client with reconnect off, so a dropped connection ends the call
        // through the disconnect handler instead of retrying. The client also carries the
        // X-Expose-Control header.
        var socketClientOptions = new ExposeSocketClientOptions(url, null)
        {
            Reconnect = false,
            Proxy = Proxy,
            DefaultHeaders =
            {
                ["X-Expose-Control"] = "enabled",
            },
        };

        return new ExposeSocketClient(socketClientOptions, _loggerFactory);
    }
}
