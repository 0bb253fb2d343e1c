/*
 * Runs the client side of an expose share as a hosted background loop. It waits until the host has
 * started and the server's listening addresses are known, then picks one local HTTP(S) address to
 * forward to. After that it repeatedly builds a router and a ShareCommand from the current options
 * and runs them. Changes to the share or router options cancel a shared restart token, which ends
 * the current run and starts a new one with fresh values; faults and normal completion wait
 * RestartTimeSpan before looping. Progress and failures are published through the health-check
 * reporter, which ExposeShareHealthCheck reads back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using CyroRex.Expose.Net.Commands.Share;
using CyroRex.Expose.Net.Exceptions;
using CyroRex.Expose.Net.Routing;
using CyroRex.Expose.Net.Subdomains;
using CyroRex.Extensions.Diagnostics.HealthChecks;

namespace CyroRex.Expose.Net.AspNetCore;

[PublicAPI]
public class ExposeShareBackgroundService : BackgroundService
{
    /// <summary>
    /// Source of the restart token for the current iteration; the option-change handlers cancel it
    /// and GetOrCreateRestartToken replaces it once cancelled, both under _restartSyncRoot.
    /// </summary>
    private CancellationTokenSource? _restartTokenSource;
    private readonly object _restartSyncRoot;
    private readonly IStringLocalizerFactory _stringLocalizerFactory;
    private readonly IServer _server;
    private readonly IOptionsMonitor<ExposeShareBackgroundServiceOptions> _optionsMonitor;
    private readonly IOptionsMonitor<ExposeShareOptions> _exposeShareOptionsMonitor;
    private readonly IOptionsMonitor<ExposeRouterOptions> _exposeRouterOptionsMonitor;
    private readonly IDisposable _exposeShareOptionsChangedSubscription;
    private readonly IDisposable _exposeRouterOptionsChangedSubscription;
    /// <summary>
    /// Completed from OnApplicationStarted with the server's bound addresses, or null when the
    /// server has no IServerAddressesFeature; addresses are only known once the server has started.
    /// </summary>
    private readonly TaskCompletionSource<ICollection<string>?> _addressesSignal;
    private readonly CancellationTokenRegistration _applicationStartedRegistration;

    public ExposeShareBackgroundService (IStringLocalizerFactory stringLocalizerFactory, ILocalizedHealthCheckReporter<ExposeShareBackgroundService> localizedHealthCheckReporter, IApplicationLifetime hostApplicationLifetime, IServer server, IOptionsMonitor<ExposeShareBackgroundServiceOptions> options, IOptionsMonitor<ExposeShareOptions> exposeShareOptions, IOptionsMonitor<ExposeRouterOptions> exposeRouterOptions, ILoggerFactory loggerFactory)
    {
        Guard.IsNotNull(stringLocalizerFactory);
        Guard.IsNotNull(localizedHealthCheckReporter);
        Guard.IsNotNull(hostApplicationLifetime);
        Guard.IsNotNull(server);
        Guard.IsNotNull(options);
        Guard.IsNotNull(exposeShareOptions);
        Guard.IsNotNull(exposeRouterOptions);
        Guard.IsNotNull(loggerFactory);
        _stringLocalizerFactory = stringLocalizerFactory;
        HealthCheckReporter = localizedHealthCheckReporter;
        _server = server;
        LoggerFactory = loggerFactory;
        _addressesSignal = new TaskCompletionSource<ICollection<string>?>();
        Logger = loggerFactory.CreateLogger<ExposeShareBackgroundService>();
        StringLocalizer = stringLocalizerFactory.Create(typeof(ExposeShareBackgroundService));

        _restartSyncRoot = new object();

        _optionsMonitor = options;
        _exposeShareOptionsMonitor = exposeShareOptions;
        // Both option monitors share one restart path: any change cancels the current run so the
        // loop rebuilds the command from the new values.
        _exposeShareOptionsChangedSubscription = exposeShareOptions.OnChange(OnOptionsChanged);
        _exposeRouterOptionsMonitor = exposeRouterOptions;
        _exposeRouterOptionsChangedSubscription = exposeRouterOptions.OnChange(OnOptionsChanged);
        _applicationStartedRegistration = hostApplicationLifetime.ApplicationStarted.Register(OnApplicationStarted);
    }

    protected ILocalizedHealthCheckReporter<ExposeShareBackgroundService> HealthCheckReporter { get; }

    protected IStringLocalizer StringLocalizer { get; }

    protected ILoggerFactory LoggerFactory { get; }

    private ILogger<ExposeShareBackgroundService> Logger { get; }


    #region Options

    private void OnOptionsChanged (ExposeRouterOptions options, string name)
    {
        OnOptionsChanged (options);
    }

    protected virtual void OnOptionsChanged (ExposeRouterOptions options)
    {
        Logger.LogInformation ("Options changed for {Type}", typeof (ExposeShareOptions));

        // Cancelling under the lock keeps this from racing GetOrCreateRestartToken while it swaps
        // in a new source; a null source means no run has started yet, so there is nothing to
        // restart.
        lock (_restartSyncRoot) {
            _restartTokenSource?.TryCancel();
        }
    }

    private void OnOptionsChanged (ExposeShareOptions options, string name)
    {
        OnOptionsChanged (options);
    }

    protected virtual void OnOptionsChanged (ExposeShareOptions options)
    {
        Logger.LogInformation ("Options changed for {Type}", typeof (ExposeShareOptions));

        lock (_restartSyncRoot) {
            _restartTokenSource?.Cancel();
        }
    }

    #endregion



    #region Application events

    private void OnApplicationStarted ()
    {
        // The registration is one-shot: it is disposed inside its own callback, and TrySetResult
        // makes a second completion harmless.
        _applicationStartedRegistration.Dispose();
        var addresses = _server.Features.Get<IServerAddressesFeature>()?.Addresses;
        _addressesSignal.TrySetResult(addresses);
    }

    #endregion

    #region Execution

    protected sealed override async Task ExecuteAsync (CancellationToken stoppingToken)
    {
        Logger.LogDebug("Preparing for {ServiceName} to be started in background", nameof(ExposeShareBackgroundService));

        // Nothing below runs until OnApplicationStarted has completed the signal.
        ICollection<string>? addresses = await _addressesSignal.Task.ConfigureAwait(false);

        // Address parsing happens before the try block. An unsupported scheme or a path in a
        // server address therefore throws out of ExecuteAsync instead of entering the retry loop.
        Uri? validAddressUri = FindAddressCandidate(addresses);
        if (validAddressUri is null) {
            Logger.LogWarning("{ExposeShareBackgroundService} is configured with an invalid address, will not trigger connecting to the expose server", nameof(ExposeShareBackgroundService));
            HealthCheckReporter.ReportUnhealthy(i => i["UnableToDetermineListeningAddress"]);
            return;
        }

        // These collections outlive iterations but are reset at the top of each one. The local
        // handler captures the healthData variable, so it reports the dictionary of the current
        // iteration.
        HashSet<ShareAuthenticated> authenticatedHealthData = new ();
        var healthData = new Dictionary<string, object?> ();
        ExposeShareBackgroundServiceOptions options = _optionsMonitor.CurrentValue;

        void AuthenticatedHandler (object sender, ShareAuthenticated authenticated)
        {
            Logger.LogDebug("Subdomains {SubdomainNames} authenticated", authenticated.Subdomains.Count > 0 ? '\'' + string.Join(", ", authenticated.Subdomains) + '\'' : "none");
            authenticatedHealthData.Add(authenticated);
            HealthCheckReporter.ReportHealthy(null, healthData);
        }

        do {
            // The out argument is the _restartTokenSource field itself, so the source is published
            // while the lock is held. Linking it with stoppingToken lets either host shutdown or
            // an options change cancel everything awaited with token.
            CancellationToken restartToken = GetOrCreateRestartToken (out _restartTokenSource);
            using CancellationTokenSource tokenSource = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken, restartToken);
            CancellationToken token = tokenSource.Token;

            ExposeShareOptions shareOptions = _exposeShareOptionsMonitor.CurrentValue;

            // Returning ends ExecuteAsync, so later option changes only cancel the restart token
            // and do not bring the loop back.
            if (!shareOptions.IsEnabled) {
                HealthCheckReporter.ReportNotApplicable(i => i["InvalidConfiguration"]);
                Logger.LogInformation("{ExposeShareBackgroundService} is disabled, will not trigger connecting to the expose server", nameof(ExposeShareBackgroundService));
                return;
            }

            authenticatedHealthData.Clear();
            healthData = new Dictionary<string, object?> ();
            // Re-read every iteration so a new RestartTimeSpan takes effect, though changes to
            // these options do not trigger a restart by themselves.
            options = _optionsMonitor.CurrentValue;

            try {
                DeviceId? deviceId = shareOptions.DeviceIdProvider is null
                    ? null
                    : await shareOptions.DeviceIdProvider(token).ConfigureAwait(false);

                // Instead of spinning, the loop waits on token indefinitely. It resumes only when
                // an options change cancels the restart token, which lands in the restart catch,
                // or when the host stops.
                if (deviceId is null || shareOptions.Server.Url is null) {
                    HealthCheckReporter.ReportUnhealthy(i => i["InvalidConfiguration"]);
                    Logger.LogWarning("{ExposeShareBackgroundService} is configured with invalid options, will not trigger connecting to the expose server until options are changed", nameof(ExposeShareBackgroundService));
                    await Task.Delay(Timeout.InfiniteTimeSpan, token);
                    continue;
                }

                // Router and command are rebuilt each iteration from current options. Await using
                // disposes the command when the iteration leaves the try block, which is after the
                // restart delay below.
                IExposeRouter router = CreateRouter (shareOptions.RouterFactory);

                await using ShareCommand shareCommand = CreateShareCommand (shareOptions, _stringLocalizerFactory, HealthCheckReporter, healthData, LoggerFactory);

                shareCommand.Authenticated += AuthenticatedHandler;

                shareCommand.ExposeDisabled += (_, _) =>
                    HealthCheckReporter.ReportNotApplicable (i => i["ExposeShareDisabled"]);

                shareCommand.AuthenticationFailed +=
                    (_, _) => {
                        HealthCheckReporter.ReportUnhealthy(i => i["AuthenticationFailed"]);
                    };

                shareCommand.AuthorizationFailed += (_, _) => HealthCheckReporter.ReportUnhealthy(i => i["AuthorizationFailed"]);

                Logger.LogDebug("{ExposeShareBackgroundService} forwards requests to {ListeningAddress}", nameof(ExposeShareBackgroundService), validAddressUri);

                // If StartAsync returns without throwing, the session has ended. The service then
                // reports unhealthy with the delay in seconds and waits, and an options change can
                // still cut that wait short.
                await shareCommand.StartAsync(validAddressUri, shareOptions.Subdomains, deviceId.Value, router, token).ConfigureAwait (false);

                HealthCheckReporter.ReportUnhealthy(i => i["RestartIn", options.RestartTimeSpan.TotalSeconds]);
                await Task.Delay (options.RestartTimeSpan, token).ConfigureAwait (false);
            }
            catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested) {
                Logger.LogInformation("{ExposeShareBackgroundService} was canceled", nameof(ExposeShareBackgroundService));
                break;
            }
            catch (OperationCanceledException) {
                Logger.LogInformation("{ExposeShareBackgroundService} is restarting because its options have changed", nameof(ExposeShareBackgroundService));
                HealthCheckReporter.ReportNotApplicable(i => i["Restarting"]);
            }
            catch (ProblemDetailsException ex) {
                Logger.LogWarning("{ExposeShareBackgroundService} was rejected by the expose server {@Exception}", nameof(ExposeShareBackgroundService), ex);
                Logger.LogInformation ("{ExposeShareBackgroundService} will attempt to restart in {WaitTime}", nameof(ExposeShareBackgroundService), options.RestartTimeSpan);

                // The server's message text is shown as is, serving as both name and value of the
                // LocalizedString.
                LocalizedString message = new (ex.Message, ex.Message);

                HealthCheckReporter.ReportUnhealthy(i => i[message]);

                // These waits use stoppingToken only, so an options change does not shorten them.
                // A shutdown during the wait throws OperationCanceledException out of the catch
                // block and so out of ExecuteAsync.
                await Task.Delay (options.RestartTimeSpan, stoppingToken).ConfigureAwait (false);
            }
            catch (Exception ex) {
                Logger.LogWarning("{ExposeShareBackgroundService} has thrown an unhandled exception {@Exception}", nameof(ExposeShareBackgroundService), ex);
                Logger.LogInformation ("{ExposeShareBackgroundService} will attempt to restart in {WaitTime}", nameof(ExposeShareBackgroundService), options.RestartTimeSpan);

                HealthCheckReporter.ReportUnhealthy(
                    i => i["UnhandledErrorWithRestart", options.RestartTimeSpan.TotalSeconds]);

                await Task.Delay (options.RestartTimeSpan, stoppingToken).ConfigureAwait (false);
            }
        }
        while (!stoppingToken.IsCancellationRequested);
    }

    #endregion

    #region CreateRouter

    /// <summary>
    /// Builds one router per run from the current router options, preferring the caller's factory
    /// and otherwise creating the default ExposeRouter with its own logger.
    /// </summary>
    private IExposeRouter CreateRouter (ExposeRouterFactoryDelegate? routerFactory)
    {
        ExposeRouterOptions options = _exposeRouterOptionsMonitor.CurrentValue;
        if (routerFactory is not null) {
            return routerFactory (options);
        }
        var logger = LoggerFactory.CreateLogger<ExposeRouter>();
        return new ExposeRouter(options, logger);
    }

    #endregion

    #region FindAddressCandidate

    private static Uri? FindAddressCandidate (IEnumerable<string>? addresses)
    {
        if (addresses is null) {
            return null;
        }

        foreach (string address in addresses) {
            EndPoint endpoint = EndPointHelper.Parse(address, out bool https);
            switch (endpoint) {
                case IPEndPoint ipEndPoint: {

                    IPAddress ipAddress = Equals (ipEndPoint.Address, IPAddress.Any) || Equals (ipEndPoint.Address, IPAddress.IPv6Any)
                                              ? IPAddress.Loopback : ipEndPoint.Address;

                    var builder = new UriBuilder {
                        Scheme = https ? Uri.UriSchemeHttps : Uri.UriSchemeHttp,
                        Host = ipAddress.ToString(),
                        Port = ipEndPoint.Port
                    };
                    return builder.Uri;
                }
            }
        }

        return null;
    }

    #endregion

    #region GetOrCreateRestartToken

    /// <summary>
    /// Returns the token of a live restart source, creating one when none exists or the last one
    /// was cancelled. Reading Token from a disposed source throws ObjectDisposedException, which is
    /// handled by swapping in a fresh source; the finally block hands back whichever source is
    /// current.
    /// </summary>
    private CancellationToken GetOrCreateRestartToken (out CancellationTokenSource cancellationTokenSource)
    {
        lock (_restartSyncRoot) {
            if (_restartTokenSource is null || _restartTokenSource.IsCancellationRequested) {
                _restartTokenSource = new CancellationTokenSource ();
            }

            CancellationToken token;
            try {
                token = _restartTokenSource.Token;
            }
            catch (ObjectDisposedException) {
                var temporaryTokenSource = new CancellationTokenSource();
                token = temporaryTokenSource.Token;
                _restartTokenSource = temporaryTokenSource;
            }
            finally {
                cancellationTokenSource = _restartTokenSource;
            }

            return token;
        }
    }

    #endregion

    #region CreateShareCommand

    /// <summary>
    /// Gives the command its own localizer and the converted share options. The healthData
    /// dictionary is passed in so the command and the Authenticated handler publish the same data.
    /// </summary>
    private static ShareCommand CreateShareCommand (
        ExposeShareOptions options, IStringLocalizerFactory stringLocalizerFactory, ILocalizedHealthCheckReporter localizedHealthCheckReporter, IDictionary<string, object?> healthData, ILoggerFactory loggerFactory)
    {
        var stringLocalizer = stringLocalizerFactory.Create(typeof(ShareCommand));
        ShareCommandOptions commandOptions = options.ToShareCommandOptions();
        return new ShareCommand(commandOptions, stringLocalizer, localizedHealthCheckReporter, healthData, loggerFactory);
    }

    #endregion

    #region IDisposable implementation

    /// <summary>
    /// Cancels the restart source so a run waiting on it stops, tolerates one that is already
    /// disposed, then detaches both option subscriptions before the base disposal.
    /// </summary>
    public override void Dispose ()
    {
        try {
            _restartTokenSource?.Cancel();
            _restartTokenSource?.Dispose();
        }
        catch (ObjectDisposedException) {
        }

        _exposeShareOptionsChangedSubscription?.Dispose();
        _exposeRouterOptionsChangedSubscription?.Dispose();

        base.Dispose();
    }

    #endregion
}
