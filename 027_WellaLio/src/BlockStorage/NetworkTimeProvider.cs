/*
 * Supplies the current local time and, when validation is on, checks it against the HTTP Date
 * header returned by a configured endpoint. GetNowAsync lets one caller in at a time through a
 * one-slot semaphore and reads the clock through GetLocalDateTime, which also measures how far the
 * wall clock moved away from a stopwatch since the previous call. While no server sample is
 * stored, it checks connectivity and sends an OPTIONS request, whose round trip becomes a
 * ServerTimeSample. The sample's offset plus the measured drift must stay within
 * ServerTimeThreshold, or InvalidTimeException is thrown.
 */
using ClientOptions = Commands.ClientOptions;
using WellaLio;
using WellaLio.Core.Services;
using WellaLio.Core.Data;
using Annotations;
using Commands;
using GarleLia.Results;
using VatRates;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace BlockStorage;

internal sealed class NetworkTimeProvider : IDateTimeProvider, IDisposable
{
    private readonly IInternetConnectivityMonitor monitor;
    /// <summary>
    /// Restarted on every clock read, so Elapsed is the real time since the previous call and is
    /// unaffected by wall clock changes.
    /// </summary>
    private readonly Stopwatch localTimer;
    /// <summary>
    /// Linked with the caller's token into every server request.
    /// </summary>
    private readonly CancellationTokenSource referenceTimeUpdateCancellationSource;
    /// <summary>
    /// The timer, drift and sample fields are read and written with no other locking, so only one
    /// GetNowAsync may run at a time.
    /// </summary>
    private readonly SemaphoreSlim syncLock = new(1);

    /// <summary>
    /// Backing field of TimeShiftThreshold, the drift beyond which a validation is logged as
    /// requested after a long period.
    /// </summary>
    private TimeSpan localTimeShift;
    private TimeSpan serverTimeShift;
    private TimeSpan requestTimeout;
    /// <summary>
    /// Assigned only from a server request; while it is null, every validating call tries the
    /// server again.
    /// </summary>
    private ServerTimeSample? lastApproximation;
    /// <summary>
    /// Clock reading from the previous call; it is null until the first call.
    /// </summary>
    private DateTimeOffset? lastKnownLocalDateTime;
    /// <summary>
    /// Stopwatch time minus wall clock advance between the last two reads; it stays zero until a
    /// second read happens.
    /// </summary>
    private TimeSpan estimatedElapsedTimeSinceLastKnownApproximation;
    private readonly Uri serverDateProviderEndpoint;

    private readonly bool validateTime;
    private readonly BratislavaTimeZoneHolder localDateTimeProvider;
    private readonly HttpClient client;
    private readonly ILogger<NetworkTimeProvider> logger;
    private bool disposed;

    #region Constructors

    public NetworkTimeProvider(ClientOptions options, IInternetConnectivityMonitor monitor, ILogger<NetworkTimeProvider> logger)
    {
        if (options is null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        this.monitor = monitor ?? throw new ArgumentNullException(nameof(monitor));
        this.logger = logger ?? throw new ArgumentNullException(nameof(logger));

        this.referenceTimeUpdateCancellationSource = new CancellationTokenSource();
        this.localTimer = new Stopwatch();
        this.serverDateProviderEndpoint = options.Uri;
        // Validation is on when the option is unset.
        this.validateTime = options.ValidateTime ?? true;
        // Assigning through the properties applies their range checks to configured and default
        // values alike, so a bad default also throws here.
        this.RequestTimeout = options.RequestTimeout ?? DateTimeProviderConfiguration.DefaultRequestTimeout;
        this.TimeShiftThreshold = options.TimeShiftThreshold ?? DateTimeProviderConfiguration.DefaultTimeShiftThreshold;
        this.ServerTimeThreshold = options.ServerTimeThreshold ?? DateTimeProviderConfiguration.DefaultServerTimeThreshold;
        this.client = new HttpClient();
        this.localDateTimeProvider = new BratislavaTimeZoneHolder();

        // The client timeout mirrors a positive RequestTimeout, while a linked token also enforces
        // it per request.
        this.client.Timeout = this.RequestTimeout > TimeSpan.Zero ? this.RequestTimeout : Timeout.InfiniteTimeSpan;
    }

    #endregion

    #region Properties

    public Uri Uri => this.serverDateProviderEndpoint;

    private bool ValidateTime => this.validateTime;

    private TimeSpan TimeShiftThreshold
    {
        get
        {
            return this.localTimeShift;
        }

        set
        {
            if (!Annotations.TimeSpanExtensions.IsPositive(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            this.localTimeShift = value;
        }
    }

    private TimeSpan ServerTimeThreshold
    {
        get
        {
            return this.serverTimeShift;
        }

        set
        {
            if (!Annotations.TimeSpanExtensions.IsPositive(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            this.serverTimeShift = value;
        }
    }

    /// <summary>
    /// Zero passes this check; the constructor then gives the HTTP client no timeout of its own.
    /// </summary>
    private TimeSpan RequestTimeout
    {
        get
        {
            return this.requestTimeout;
        }

        set
        {
            if (!Annotations.TimeSpanExtensions.IsNonNegative(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }

            this.requestTimeout = value;
        }
    }

    private BratislavaTimeZoneHolder LocalDateTimeProvider => this.localDateTimeProvider;
    private HttpClient Client => this.client;
    private ILogger<NetworkTimeProvider> Logger => logger;

    #endregion

    #region Methods

    public void Dispose()
    {
        this.Dispose(true);
    }

    /// <summary>
    /// Returns the local date and time, validated against the server's time when required.
    /// </summary>
    public async Task<DateTimeOffset> GetNowAsync(CancellationToken cancellationToken)
    {
        // Checked before waiting, because Dispose also disposes the semaphore.
        this.CheckDisposed();

        await this.syncLock.WaitAsync().ConfigureAwait(false);
        try
        {
            // Read before the validation switch, so drift and timer state advance on every call
            // even when validation is off.
            var localDateTime = this.GetLocalDateTime();
            // Fallback result and request Date header: the clock reading plus the time since it
            // plus the last measured drift.
            Func<DateTimeOffset> estimateNow = () => localDateTime + this.localTimer.Elapsed + this.estimatedElapsedTimeSinceLastKnownApproximation;

            if (!validateTime)
            {
                return localDateTime;
            }

            // A failed request or a response without a Date header leaves the sample null, so this
            // is true again on the next call.
            var hasNoRecentApproximation = this.lastApproximation == null;
            var bestApproximationIsOldEnough = this.estimatedElapsedTimeSinceLastKnownApproximation > this.TimeShiftThreshold;

            if (hasNoRecentApproximation)
            {
                this.Logger.LogInformation("Missing any reference timestamp");
            }

            #region Check internet connection if needed

            if (hasNoRecentApproximation)
            {
                var connectionStateTask = monitor.GetStateAsync(cancellationToken);
                // If the monitor gives no answer within RequestTimeout, the state counts as
                // unknown and the request is still tried.
                var isStateKnown = await global::Commands.TaskExtensions.WaitWithTimeoutAsync(connectionStateTask, this.RequestTimeout).ConfigureAwait(false);

                // Only a known state other than Up skips the request, and local time is then
                // returned unvalidated.
                if (isStateKnown && connectionStateTask.Result.Value != InternetConnectionState.Up)
                {
                    this.Logger.LogInformation("No internet connection => {ConnectionState}", connectionStateTask.Result.Value);

                    return localDateTime;
                }
            }

            #endregion

            #region **Try getting an approximate reference time**

            if (hasNoRecentApproximation)
            {
                using var requestTimeoutCancellationTokenSource =
                    CancellationTokenSource.CreateLinkedTokenSource(this.referenceTimeUpdateCancellationSource.Token, cancellationToken);

                // Cancel the getRequest  after the given timeout. Therefore, we use a locally
                // created linked cancellation token for the request
                requestTimeoutCancellationTokenSource.CancelAfter(this.RequestTimeout);

                try
                {
                    this.lastApproximation = await this.GetApproximateServerDateTime(estimateNow, requestTimeoutCancellationTokenSource.Token)
                        .ConfigureAwait(false);
                }
                catch (OperationCanceledException ex)
                {
                    // A cancelled caller token propagates; any other cancellation comes from the
                    // timeout or the linked source, so the estimate is returned instead.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        throw;
                    }

                    this.Logger.LogError(ex, "Getting reference time from server endpoint = {Endpoint} failed after {Timeout} seconds ({ElapsedTime})",
                        serverDateProviderEndpoint, this.RequestTimeout.TotalSeconds, this.localTimer.Elapsed);

                    return estimateNow();
                }
                catch (Exception ex)
                {
                    this.Logger.LogError(ex, "Getting reference time from server endpoint = {Endpoint}", serverDateProviderEndpoint);

                    return estimateNow();
                }
            }

            #endregion

            #region Validate results

            // Once a sample exists, validation runs again only when the drift exceeds
            // TimeShiftThreshold.
            var needsTimeValidation = hasNoRecentApproximation || bestApproximationIsOldEnough;

            // A null sample here means the server sent no Date header, so local time is returned
            // unchecked.
            if (needsTimeValidation && this.lastApproximation != null)
            {
                if (bestApproximationIsOldEnough)
                {
                    this.Logger.LogInformation("Access to approximate time was requested after long period (elapsed: {ElapsedTimeSpan})",
                         this.estimatedElapsedTimeSinceLastKnownApproximation);
                }

                // Example: To of 2.5 s (local clock 2 s ahead plus a 0.5 s round trip) and zero
                // drift gives 2.5 s, which throws if ServerTimeThreshold is 1 s.
                if ((lastApproximation.ServerDateTimeOffset.To + estimatedElapsedTimeSinceLastKnownApproximation).Duration() > this.ServerTimeThreshold)
                {
                    var message = $"Local time is out of sync relative to server in last {localDateTime}";

                    throw new InvalidTimeException(message);
                }

                this.Logger.LogInformation("Approximate internet time was obtained successfully. X = {TimeShift}", this.lastApproximation.ServerDateTimeOffset.To.TotalSeconds);
            }

            #endregion

            return localDateTime;
        }
        finally
        {
            SemaphoreExtensions.TryRelease(this.syncLock);
        }
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Pairs the server's Date response header with the local estimate sent and the measured round
    /// trip; returns null when that header is absent, whatever the status code.
    /// </summary>
    private async Task<ServerTimeSample?> GetApproximateServerDateTime(Func<DateTimeOffset> localDateTimeGetter, CancellationToken cancellationToken)
    {
        if (localDateTimeGetter == null)
        {
            throw new ArgumentNullException(nameof(localDateTimeGetter));
        }

        using var request = new HttpRequestMessage(HttpMethod.Options, this.serverDateProviderEndpoint);

        // Taken before sending, so the round trip is measured after the local timestamp.
        var localDateTime = localDateTimeGetter();

        request.Headers.Date = localDateTime;

        var stopWatch = Stopwatch.StartNew();

        var response = await Client.SendAsync(request, cancellationToken)
            .ConfigureAwait(false);

        stopWatch.Stop();
        var delta = stopWatch.Elapsed;

        // HTTP Date values carry whole seconds, so the server time is truncated to the second.
        return response.Headers.Date is DateTimeOffset responseDate
            ? new ServerTimeSample(localDateTime, responseDate, delta)
            : null;
    }

    /// <summary>
    /// The timer is stopped around the clock read, so the Elapsed value taken here covers exactly
    /// the span since the previous read before it restarts.
    /// </summary>
    private DateTimeOffset GetLocalDateTime()
    {
        this.localTimer.Stop();
        var localDateTime = this.LocalDateTimeProvider.GetNow();
        var restart = this.localTimer.Elapsed;
        this.localTimer.Restart();

        var lastKnownLocalDateTime = this.lastKnownLocalDateTime;
        this.lastKnownLocalDateTime = localDateTime;

        if (lastKnownLocalDateTime != null)
        {
            // Example: previous read 10:00:00, timer 5 s, new read 10:00:02 gives 3 s; a steady
            // clock reading 10:00:05 gives zero.
            var elapsedTimeSinceLastKnownApproximation = lastKnownLocalDateTime.Value + restart - localDateTime;

            this.estimatedElapsedTimeSinceLastKnownApproximation = elapsedTimeSinceLastKnownApproximation;
        }

        return localDateTime;
    }

    private void CheckDisposed()
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(this.GetType().FullName);
        }
    }

    /// <summary>
    /// A second call returns at once because of the flag; with no finalizer, disposing is true on
    /// every call made through Dispose().
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }

        if (disposing)
        {
            this.referenceTimeUpdateCancellationSource.Dispose();
            this.syncLock.Dispose();
            this.Client.Dispose();
        }

        this.disposed = true;
    }

    /// <summary>
    /// One server comparison: the offset range runs from local minus server time to that plus the
    /// round trip, since the server stamped its Date somewhere within the request.
    /// </summary>
    private class ServerTimeSample
    {
        internal ServerTimeSample(DateTimeOffset localDateTime, DateTimeOffset serverDateTime, TimeSpan serverDateTimeError)
        {
            this.LocalDateTime = localDateTime;
            this.ServerDateTime = serverDateTime;
            this.ServerDateTimeError = serverDateTimeError;

            // Example: local 12:00:02, server 12:00:00, round trip 0.5 s gives From 2 s and To 2.5
            // s.
            var from = localDateTime - serverDateTime;
            var to = from + serverDateTimeError;
            var offset = new ServerTimeOffset(from, to);

            this.ServerDateTimeOffset = offset;
        }

        public DateTimeOffset LocalDateTime { get; }

        public DateTimeOffset ServerDateTime { get; }

        public TimeSpan ServerDateTimeError { get; }

        public ServerTimeOffset ServerDateTimeOffset { get; }

        internal class ServerTimeOffset
        {
            internal ServerTimeOffset(TimeSpan from, TimeSpan to)
            {
                this.From = from;
                this.To = to;
            }

            public TimeSpan From { get; }

            public TimeSpan To { get; }
        }
    }
    #endregion
}
