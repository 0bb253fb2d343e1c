/*
 * Runs one share of a local URL. StartAsync builds the authenticate request and an ExposeClient,
 * then holds the tunnel open over long polling or a socket until the call ends. Authenticated is
 * raised through the interceptor's ProxyCreatedHandler. While a socket is in use, its Reconnecting
 * and Closed events report degraded and unhealthy health. Failures with 401/403 or an auth error
 * raise AuthenticationFailed or AuthorizationFailed, and any other non-cancellation failure is
 * logged and reported unhealthy; all of them are rethrown. DisposeAsync cancels a source linked
 * into every run, which stops a share that is still running.
 */
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using CyroRex.Expose.Net.Exceptions;
using CyroRex.Expose.Net.Proxy;
using CyroRex.Expose.Net.Routing;
using CyroRex.Expose.Net.Subdomains;
using CyroRex.Extensions.Diagnostics.HealthChecks;

namespace CyroRex.Expose.Net.Commands.Share;

/// <summary>
/// Shares a local URL through the Expose server: opens the tunnel over the configured transport,
/// forwards the server's requests through the router, and reports the connection's health.
/// </summary>
public sealed class ShareCommand : IAsyncDisposable
{
    private readonly ShareCommandOptions _options;
    private readonly IStringLocalizer _stringLocalizer;
    private readonly ILocalizedHealthCheckReporter _healthCheckReporter;
    private readonly IReadOnlyDictionary<string, object>? _healthCheckData;
    private readonly ILoggerFactory _loggerFactory;
    /// <summary>
    /// Only cancelled in DisposeAsync. It is shared by every StartAsync call, so once it is
    /// cancelled, later runs start with a cancelled token.
    /// </summary>
    private readonly CancellationTokenSource _terminationTokenSource = new();

    public ShareCommand(
        ShareCommandOptions options,
        IStringLocalizer stringLocalizer,
        ILocalizedHealthCheckReporter localizedHealthCheckReporter,
        IDictionary<string, object?>? healthCheckData,
        ILoggerFactory loggerFactory)
    {
        // healthCheckData is the only argument without a guard. A null value means the health
        // reports carry no data.
        Guard.IsNotNull(options);
        Guard.IsNotNull(stringLocalizer);
        Guard.IsNotNull(localizedHealthCheckReporter);
        Guard.IsNotNull(loggerFactory);

        _options = options;
        _stringLocalizer = stringLocalizer;
        _healthCheckReporter = localizedHealthCheckReporter;
        // The caller's dictionary is kept, not copied, so data it adds later is reported too.
        _healthCheckData = healthCheckData as IReadOnlyDictionary<string, object>;
        _loggerFactory = loggerFactory;
        Logger = loggerFactory.CreateLogger<ShareCommand>();
    }

    /// <summary>
    /// Raised each time the server accepts the share, also after a reconnect.
    /// </summary>
    public event EventHandler<ShareAuthenticated>? Authenticated;

    /// <summary>
    /// Raised when the server reports that sharing is disabled.
    /// </summary>
    public event EventHandler? ExposeDisabled;

    /// <summary>
    /// Raised when the server does not accept the credentials.
    /// </summary>
    public event EventHandler? AuthenticationFailed;

    /// <summary>
    /// Raised when the credentials are not allowed to share.
    /// </summary>
    public event EventHandler? AuthorizationFailed;

    private ILogger Logger { get; }

    /// <summary>
    /// Runs until the connection ends, the token is cancelled or the command is disposed.
    /// </summary>
    public async Task StartAsync(
        Uri sharedUrl,
        IReadOnlyList<SubdomainName> subdomains,
        DeviceId deviceId,
        IExposeRouter router,
        CancellationToken cancellationToken = default)
    {
        Guard.IsNotNull(sharedUrl);
        Guard.IsNotNull(subdomains);
        Guard.IsNotNull(router);

        // Linked so that either the caller's token or DisposeAsync ends the run.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _terminationTokenSource.Token);

        // The subdomain list is copied into the request, while the Authenticated event passes on
        // the caller's list itself.
        var request = new AuthenticateRequestDto
        {
            SharedUrl = sharedUrl,
            Subdomains = subdomains.ToList(),
            Agent = Constants.Agent,
            DeviceId = deviceId,
        };

        var interceptor = new DefaultExposeClientCreateProxyInterceptor
        {
            ProxyCreatedHandler = () => Authenticated?.Invoke(this, new ShareAuthenticated(sharedUrl, subdomains)),
        };

        // Disposed when StartAsync leaves, whichever way it leaves.
        await using var client = new ExposeClient(_options.ToExposeClientOptions(), router, _loggerFactory);

        try
        {
            // Long polling has no socket, so no reconnect or close health is reported for it.
            if (_options.TransportType == ExposeTransportType.LongPolling)
            {
                await client.CreateProxyAsync(request, interceptor, cts.Token).ConfigureAwait(false);
                return;
            }

            // Attached before the proxy call so that reconnects during the run are reported. They
            // are detached in finally so that the handlers do not outlive this run.
            client.Socket.Reconnecting += OnReconnecting;
            client.Socket.Closed += OnClosed;
            try
            {
                await client.CreateSocketProxyAsync(request, interceptor, cts.Token).ConfigureAwait(false);
            }
            finally
            {
                client.Socket.Closed -= OnClosed;
                client.Socket.Reconnecting -= OnReconnecting;
            }
        }
        catch (ExposeProblemDetailsException ex) when (ex.Details.Error is ExposeError.Unauthenticated or ExposeError.Unauthorized)
        {
            // The Expose error code picks the event: Unauthenticated raises AuthenticationFailed,
            // and Unauthorized raises AuthorizationFailed.
            var handler = ex.Details.Error == ExposeError.Unauthenticated ? AuthenticationFailed : AuthorizationFailed;
            handler?.Invoke(this, EventArgs.Empty);
            throw;
        }
        catch (ProblemDetailsException ex) when (ex.StatusCode is 401 or 403)
        {
            // At the HTTP level, a 401 status raises AuthenticationFailed and a 403 raises
            // AuthorizationFailed.
            var handler = ex.StatusCode == 401 ? AuthenticationFailed : AuthorizationFailed;
            handler?.Invoke(this, EventArgs.Empty);
            throw;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            // Cancellation is excluded by the filter above, so stopping the share or disposing the
            // command is neither logged nor reported unhealthy.
            Logger.LogError(ex, "Share of {SharedUrl} failed", sharedUrl);
            _healthCheckReporter.ReportUnhealthy(l => l["CreateProxyError"], ex, _healthCheckData);
            throw;
        }
    }

    private Task OnReconnecting(Exception? error)
    {
        // A reconnect counts as degraded because the connection may still come back; the message
        // names the error only when there is one.
        _healthCheckReporter.ReportDegraded(l => error is null ? l["Reconnecting"] : l["ReconnectingWithError"], error, _healthCheckData);
        return Task.CompletedTask;
    }

    private Task OnClosed(Exception? error)
    {
        // A close counts as unhealthy; the message names the error only when there is one.
        _healthCheckReporter.ReportUnhealthy(l => error is null ? l["Closed"] : l["ClosedWithError"], error, _healthCheckData);
        return Task.CompletedTask;
    }

    public ValueTask DisposeAsync()
    {
        try
        {
            // Cancelling a source that is already disposed throws ObjectDisposedException. The
            // catch turns that into a no-op, so calling DisposeAsync a second time does nothing.
            _terminationTokenSource.Cancel();
            _terminationTokenSource.Dispose();
        }
        catch (ObjectDisposedException)
        {
        }

        return ValueTask.CompletedTask;
    }
}
