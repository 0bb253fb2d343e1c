/*
 * Checks a storage device's license against a remote license API and caches the last outcome. A
 * cached outcome is reused until it is invalidated, incomplete or invalid, belongs to a different
 * product, or the caller forces a refresh. Every verification and every timer callback runs under
 * one SyncLock. A one-shot timer, armed after each successful sync, marks the cached outcome
 * invalidated after 24 hours, so the next call asks the service again. SynchronizeCore builds the
 * request, SendRequestAsync sends it and LicenseResultMapper maps the answer. Dispose cancels the
 * termination token that every lock acquisition is linked to.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using App.Device;
using CommunityToolkit.Diagnostics;
using DeviceDiscovery;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using WellaLio;
using WellaLio.Core.Data;

namespace LicenseVerification;

internal class LicenseVerifier : ClockSource, IDisposable
{
    /// <summary>
    /// Serves both as the timer's due time and as the value passed to the outcome created after a
    /// successful sync.
    /// </summary>
    internal static readonly TimeSpan RefreshInterval = TimeSpan.FromHours(24.0d);

    private readonly CancellationTokenSource terminationTokenSource;
    private readonly ApiClient lac;
    private readonly Timer synchronizationTimer;
    private readonly SyncLock semaphoreSync;
    private readonly ILogger<LicenseVerifier> logger;
    private readonly CancellationToken terminationToken;
    private bool disposedValue = false;
    /// <summary>
    /// Written only by VerifyStorageAsync while the lock is held. The LastVerification property
    /// reads it without taking the lock.
    /// </summary>
    private LicenseVerificationOutcome? lastVerification;

    public LicenseVerificationOutcome? LastVerification => this.lastVerification;

    private ILogger<LicenseVerifier> Logger => this.logger;

    private CancellationToken TerminationToken => this.terminationToken;

    internal LicenseVerifier() : this(
        NullLogger<LicenseVerifier>.Instance
    )
    {
    }

    public LicenseVerifier(
        ILogger<LicenseVerifier> logger
    )
    {
        Guard.IsNotNull(logger);

        var options = new ClientOptions {
            Url = new Uri(ThisAssembly.Strings.LicenseApiServiceUrl, UriKind.Absolute),
            CheckCertificateRevocationList = true,
            ServerCertificateValidationCallback = this.ValidateServerCertificate
        };

        this.semaphoreSync = new SyncLock();
        this.terminationTokenSource = new CancellationTokenSource();
        this.lac = new ApiClient(options);
        // Created disarmed, with an infinite due time and period, so nothing fires until the first
        // successful sync arms it.
        this.synchronizationTimer = new Timer(this.SynchronizationTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        this.terminationToken = this.terminationTokenSource.Token;
        this.logger = logger;
    }

    /// <summary>
    /// Runs as async void, so any exception not caught here has no caller to receive it.
    /// </summary>
    private async void SynchronizationTimerCallback(object? state)
    {
        try
        {
            // Taking the same lock as VerifyStorageAsync keeps invalidation from interleaving with
            // a verification in progress.
            using var terminationHandle = await this.semaphoreSync.AcquireAsync(this.TerminationToken).ConfigureAwait(false);

            this.Logger.LogInformation(ThisAssembly.Strings.SynchronizationTimerElapsed);
            // Only marks the cached outcome stale. The actual refetch happens on the next
            // VerifyStorageAsync call.
            this.lastVerification?.Invalidate();
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            this.Logger.LogError(ex, ThisAssembly.Strings.SynchronizationTimerElapsedError);
        }
    }

    public async Task<LicenseVerificationOutcome> VerifyStorageAsync(
        DistinguishedNameParts? storageDic,
        StorageInfo storageInfo,
        bool forceRefresh,
        CancellationToken token = default
    )
    {
        // Linking the two tokens means that either caller cancellation or disposal aborts the lock
        // wait and the request.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(
            token,
            this.TerminationToken
        );

        token = cts.Token;

        using var terminationHandle = await this.semaphoreSync.AcquireAsync(token).ConfigureAwait(false);

        // The cache is reused only when it exists, is not invalidated, is completed, is valid, and
        // was made for the same product. forceRefresh skips all of these checks.
        if (forceRefresh || this.lastVerification is null || this.lastVerification.Invalidated ||
            !this.lastVerification.Completed || !this.lastVerification.Result!.IsValid() ||
            this.lastVerification.Result.Request.Storage.GetProduct() != storageInfo.Product)
        {
            var startVerificationTime = DateTime.UtcNow;
            // Stays null when SynchronizeCore throws, so a failed outcome records only the start
            // time.
            DateTime? stopVerificationTime = null;

            try
            {
                this.Logger.LogInformation(ThisAssembly.Strings.LicenseSynchronizationStarted,
                    storageInfo.Product.VendorName, storageInfo.Product.Name, storageInfo.Product.Version,
                    storageInfo.Product.SerialNumber);

                var apiResponse = await this.SynchronizeCore(storageDic, storageInfo, token).ConfigureAwait(false);
                stopVerificationTime = DateTime.UtcNow;

                this.lastVerification = LicenseVerificationOutcome.Create(startVerificationTime, stopVerificationTime.Value, apiResponse, RefreshInterval);
                // Re-arms the timer for one shot 24 hours from now, because the period is
                // infinite. Each success pushes the invalidation back.
                this.synchronizationTimer.Change(RefreshInterval, Timeout.InfiniteTimeSpan);
            }
            catch (Exception ex)
            {
                // Every exception, cancellation included, becomes a failure outcome that is cached
                // and returned rather than rethrown. The timer is not re-armed on this path.
                this.lastVerification = LicenseVerificationOutcome.Create(startVerificationTime, stopVerificationTime, ex);
                this.Logger.LogError(ex, ThisAssembly.Strings.LicenseSynchronizationError);
            }
        }

        // This is non-null here: the reuse branch required a cached outcome, and the refresh
        // branch assigns one on both success and failure.
        return this.lastVerification!;
    }

    private Task<LicenseVerificationRecord> SynchronizeCore(
        DistinguishedNameParts? storageDic,
        StorageInfo storageInfo,
        CancellationToken cancellationToken = default
    )
    {
        Guard.IsNotNull(storageInfo);

        var productVersion = LicenseServices.Default.GetVersion();
        var storage = new RequestContext(storageInfo, storageDic);
        // Requests exactly one feature, identified by its SKU and version.
        var features = new List<FeatureRequest>{
                new FeatureRequest((string)LicenseFeatureSku.GarleLia, Constants.PPEKK.Version)
            };
        var environment = new ClientInfo(productVersion, ClientKind.Console, Environment.Version);
        var dto = new VerificationRequest(DateTime.UtcNow, storage, features, environment);

        return this.SendRequestAsync(dto, cancellationToken);
    }

    internal virtual async Task<LicenseVerificationRecord> SendRequestAsync(
        VerificationRequest request,
        CancellationToken token = default
    )
    {
        ArgumentNullException.ThrowIfNull(request);

        var apiRequest = new ApiRequest(request);
        var apiResponse = await this.lac.SendAsync(apiRequest, token).ConfigureAwait(false);

        return LicenseResultMapper.ToVerificationResult(request, apiResponse);
    }

    /// <summary>
    /// Accepts the server certificate when there are no policy errors. It also accepts a
    /// certificate whose only fault is chain errors made up entirely of unknown or offline
    /// revocation statuses. Anything else is rejected.
    /// </summary>
    private bool ValidateServerCertificate(HttpRequestMessage requestMessage, X509Certificate2? cert, X509Chain? chain, SslPolicyErrors policyErrors)
    {
        if (policyErrors == SslPolicyErrors.None)
        {
            return true;
        }

        var logLevel = LogLevel.Error;
        var result = false;

        // The policy errors must equal chain errors exactly. For example, an OfflineRevocation
        // chain status is accepted with a warning, but chain errors combined with a name mismatch
        // fail this test and are rejected at error level.
        if (policyErrors == SslPolicyErrors.RemoteCertificateChainErrors &&
            (chain?.ChainStatus ?? Enumerable.Empty<X509ChainStatus>()).All(cs =>
                cs.Status == X509ChainStatusFlags.RevocationStatusUnknown ||
                cs.Status == X509ChainStatusFlags.OfflineRevocation)
        )
        {
            logLevel = LogLevel.Warning;
            result = true;

            this.Logger.Log(logLevel, ThisAssembly.Strings.RemoteCertificateRevokationErrors);
        }

        // Logged at Warning when accepted and at Error when rejected.
        this.Logger.Log(logLevel, ThisAssembly.Strings.SslPolicyErrors, policyErrors);

        if (chain is not null)
        {
            foreach (var element in chain.ChainElements)
            {
                // Only chain elements that carry statuses are logged, each with its subject,
                // issuer, thumbprint and status lines.
                if (element.ChainElementStatus.Length != 0)
                {
                    this.Logger.Log(logLevel, ThisAssembly.Strings.RemoteCertificateChainInvalid, element.Certificate.Subject, element.Certificate.Issuer,
                        element.Certificate.Thumbprint, string.Join(ThisAssembly.Strings.NewLine, element.ChainElementStatus.Select(s => $"{s.StatusInformation}: {s.Status}")));
                }
            }
        }

        return result;
    }

    /// <summary>
    /// disposedValue makes repeated Dispose calls do nothing.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (!this.disposedValue)
        {
            if (disposing)
            {
                // dispose managed state (managed objects)

                try
                {
                    // Cancelling first releases any callers or timer callbacks that are waiting on
                    // the lock before the objects they use are disposed.
                    this.terminationTokenSource.Cancel();
                    this.terminationTokenSource.Dispose();
                }
                catch (ObjectDisposedException) { }

                this.synchronizationTimer.Dispose();
                this.lac.Dispose();
                this.semaphoreSync.Dispose();
            }

            this.disposedValue = true;
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
    }
}
