/*
 * Keeps one mounted Swissbit card open across calls, with its storage state and index table, and
 * hands them to callers as a session. Callers go through ExecuteAsync, which waits on a one-slot
 * semaphore, so only one session runs at a time. Each call mounts or reuses the card, reads the
 * storage state and index table or reuses their cached copies, and checks the storage license
 * before running the callback. A SwissbitException clears the mount, state and index, so the next
 * call starts from scratch. Dispose clears them the same way.
 */
using System.Diagnostics;
using System.Net;
using Microsoft.Extensions.Logging;
using WellaLio;
using CyroRex.SwissbitWormApi;
using Annotations;
using App.Transport;
using App.Device;
using Cryptography.Mac.Operations;
using ReceiptMapping;
using LicenseVerification;
using CashRegisterCache;
using CollectionExtensions;
using VatRates;
using WellaLio.Storage.Indexing.Services;

namespace App.RegistrationSync;

internal sealed class SwissBitStorage : IDisposable
{
    /// <summary>
    /// Upper limit for one license verification request. It is linked to the caller's token, so
    /// whichever fires first cancels the request.
    /// </summary>
    private static readonly TimeSpan LicenseRenewalTimeout = TimeSpan.FromSeconds(2);

    /// <summary>
    /// Starts with one free slot, so every ExecuteAsync overload runs its callback on its own. The
    /// cached fields below are changed while this slot is held.
    /// </summary>
    private readonly SemaphoreSlim sync = new(1, 1);
    private readonly RecordRepositoryConnection connection = new();

    private readonly IImageStorage storageFactory;
    private readonly ClockSource paymeDeviceFactory;

    private readonly string? mountPoint;
    private readonly string connectionString;

    private readonly ILoggerFactory loggerFactory;
    private readonly ILogger logger;

    /// <summary>
    /// Mounted card, its storage state and its index table. They are filled on first use and then
    /// reused. OnException and Dispose set them back to null.
    /// </summary>
    private IMacSession? swissbit;
    private StorageStateResult? storage;
    private EntryStore? indexTable;

    private bool disposed;

    public SwissBitStorage(string? mountPoint, string connectionString, IImageStorage storageFactory, ClockSource paymeDeviceFactory, ILoggerFactory loggerFactory)
    {
        this.mountPoint = mountPoint;
        this.connectionString = connectionString;

        this.storageFactory = storageFactory ?? throw new ArgumentNullException(nameof(storageFactory));
        this.paymeDeviceFactory = paymeDeviceFactory ?? throw new ArgumentNullException(nameof(paymeDeviceFactory));
        
        this.loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
        this.logger = loggerFactory.CreateLogger<SwissBitStorage>();
    }

    public RecordRepositoryConnection Connection => connection;

    /// <summary>
    /// Writing session: the state returned by factory replaces the cached storage state. Every
    /// later session sees that state instead of the one read from the card.
    /// </summary>
    public async Task ExecuteAsync(Func<ISwissBitSession, Task<StorageStateResult>> factory, CancellationToken cancellation)
    {
        this.ThrowOnDisposed();

        await sync.WaitAsync(cancellation).ConfigureAwait(false);
        try
        {
            // Mounting, state loading and license checking all happen here. A license failure is
            // not a SwissbitException, so the cached mount is kept.
            var session = await PerformConnectionAsync(cancellation).ConfigureAwait(false);
            storage = await factory(session).ConfigureAwait(false);
        }
        catch (SwissbitException exception)
        {
            OnException(exception);
            throw;
        }
        finally
        {
            sync.TryRelease();
        }
    }

    /// <summary>
    /// Runs a reading session: the result of <paramref name="query"/> is returned and the cached
    /// state is kept.
    /// </summary>
    public Task<T> ExecuteAsync<T>(Func<IConnection, T> query, CancellationToken cancellation)
        => ExecuteAsync<T>(session => Task.FromResult(query(session)), cancellation);

    /// <summary>
    /// Reading session: the query's result is passed back, and the cached storage state stays as it
    /// was.
    /// </summary>
    public async Task<T> ExecuteAsync<T>(Func<IConnection, Task<T>> query, CancellationToken cancellation)
    {
        this.ThrowOnDisposed();

        await sync.WaitAsync(cancellation).ConfigureAwait(false);
        try
        {
            var session = await PerformConnectionAsync(cancellation).ConfigureAwait(false);
            return await query(session).ConfigureAwait(false);
        }
        catch (SwissbitException exception)
        {
            OnException(exception);
            throw;
        }
        finally
        {
            sync.TryRelease();
        }
    }

    /// <summary>
    /// Runs in a fixed order. The card must be mounted and its status fetched before the state and
    /// index can be read. The license check needs the storage state, because it sends that state's
    /// DIC.
    /// </summary>
    private async Task<SwissBitSession> PerformConnectionAsync(CancellationToken cancellation)
    {
        // Status is fetched again on every call, even when the mount is reused. The session
        // therefore always carries current card status.
        var (swissbit, swissbitStatus) = EstablishSwissbit();
        
        var storage = StorageState(swissbit, swissbitStatus, cancellation);
        var indexTable = IndexTable(swissbitStatus);

        await PerformSetupAsync(swissbitStatus, storage, cancellation).ConfigureAwait(false);
        
        return new (swissbit, swissbitStatus, storage, indexTable, logger);
    }

    /// <summary>
    /// Returns the cached state if there is one. Otherwise it reads the state from the card and
    /// caches it. Timing is measured only when debug logging is on.
    /// </summary>
    private StorageStateResult StorageState(IReleaseNotifier swissbit, CardStatus swissBitStatus, CancellationToken cancellation)
    {
        if (storage is not null)
        {
            return storage;
        }

        var stopwatch = logger.IsEnabled(LogLevel.Debug) ? Stopwatch.StartNew() : null;
        if (stopwatch is not null)
        {
            logger.LogDebug("Loading initial storage state");
        }

        storage = ReadStorageState(swissbit, swissBitStatus, cancellation);

        if (stopwatch is not null)
        {
            stopwatch.Stop();
            logger.LogDebug("Initial storage state loaded in {Elapsed} ms", stopwatch.ElapsedMilliseconds);
        }

        return storage;
    }

    /// <summary>
    /// Finds the state from the newest transaction that carries one. An empty card gives Offline
    /// right away.
    /// </summary>
    private static StorageStateResult ReadStorageState(IReleaseNotifier swissbit, CardStatus swissBitStatus, CancellationToken cancellation)
    {
        if (swissBitStatus.IsCardEmpty)
        {
            return StorageStateResult.Offline;
        }

        // Fast path: the last record on the card is used when its entry holds a record.
        if (swissbit.TryReadLastRecord(out var lastTransaction, swissBitStatus) && lastTransaction.Entry.FindRecord() is { } lastTransactionRecord)
        {
            return lastTransactionRecord.GetPayload(null, null).State.ToStorageState();            
        }

        // Fallback: walks records from the last successful transaction start address and takes the
        // first one whose payload gives a state. If none does, the result is Offline. Cancellation
        // is checked before each record.
        var transactions = swissbit.EnumerateRecordsFrom(swissBitStatus.LastSuccessfulTransactionStartAddress, null);
        while (transactions.MoveNext())
        {
            cancellation.ThrowIfCancellationRequested();
            if (transactions.Current.Entry.FindRecord()?.GetPayload(null, null).State.ToStorageState() is { } transactionStorageState)
            {
                return transactionStorageState;
            }
        }

        return StorageStateResult.Offline;
    }

    /// <summary>
    /// Reuses an existing mount. Otherwise it mounts the card at mountPoint, fetches its status and
    /// checks its format revision.
    /// </summary>
    private (IMacSession, CardStatus) EstablishSwissbit()
    {
        if (swissbit is { } establishedSwissbit)
        {
            return (establishedSwissbit, ((IReleaseNotifier)establishedSwissbit).GetStatus());
        }

        var stopwatch = logger.IsEnabled(LogLevel.Debug) ? Stopwatch.StartNew() : null;
        var instance = storageFactory.Mount(mountPoint);
        if (stopwatch is not null)
        {
            stopwatch.Stop();
            logger.LogDebug("Swissbit instance established in {Elapsed} ms", stopwatch.ElapsedMilliseconds);
        }

        // Stopwatch.Start resumes without resetting, so the time logged next also includes the
        // mount time.
        stopwatch?.Start();
        var status = ((IReleaseNotifier)instance).GetStatus();
        if (stopwatch is not null)
        {
            stopwatch.Stop();
            logger.LogDebug("Swissbit status fetched in {Elapsed} ms", stopwatch.ElapsedMilliseconds);
        }

        // The new instance is stored in the field only after the check passes. On any failure it
        // is disposed, so no half-checked mount stays cached.
        try
        {
            CheckCardFormatRevision(instance, status);
        }
        catch
        {
            instance.Dispose();
            throw;
        }

        swissbit = instance;
        return (instance, status);
    }

    /// <summary>
    /// Rejects card revisions that VersionInfo does not support, and wraps that failure in a
    /// StorageVerificationException. A card not yet fused is fused with the same transaction data
    /// that ComputeMac uses later. The connection is marked connected only after both steps
    /// succeed, and only for a new mount.
    /// </summary>
    private void CheckCardFormatRevision(IMacSession swissbit, CardStatus swissBitStatus)
    {
        try
        {
            VersionInfo.CheckSupported(swissBitStatus, out VersionInfo _);
        }
        catch (NotSupportedException exception)
        {
            var message = $"card format revision {swissBitStatus.CardId.ProductRevision} is supported";
            logger.LogError(message);
            throw new StorageVerificationException(message, exception);
        }

        if (!swissBitStatus.IsFused)
        {
            logger.LogDebug("Fusing Swissbit instance");
            try
            {
                swissbit.Finish(StorageConstants.FuseTransactionData, PaddingMode.Forever, true);
                logger.LogDebug("Fusing done");
            }
            catch (Exception exception)
            {
                // Any failure while fusing surfaces as an InvalidOperationException. The caller
                // then disposes the instance.
                throw new InvalidOperationException("Error fusing Swissbit instance", exception);
            }
        }

        Connection.MarkConnected();
    }
    
    /// <summary>
    /// Drops every cached resource, so the next session mounts and reads from scratch. The
    /// exception, or null when called from Dispose, is passed on to the connection as the reason
    /// for the disconnect.
    /// </summary>
    private void OnException(Exception? exception = null)
    {
        storage = null;
        
        indexTable?.Dispose();
        indexTable = null;
        
        swissbit?.Dispose();
        swissbit = null;

        Connection.MarkDisconnected(exception);
    }

    /// <summary>
    /// Same caching and debug timing as StorageState, keyed only on whether an index table is
    /// already open.
    /// </summary>
    private EntryStore IndexTable(CardStatus swissBitStatus)
    {
        if (indexTable is not null)
        {
            return indexTable;
        }

        var stopwatch = logger.IsEnabled(LogLevel.Debug) ? Stopwatch.StartNew() : null;
        if (stopwatch is not null)
        {
            logger.LogDebug("Loading index table");
        }

        indexTable = PerformIndexTable(swissBitStatus);

        if (stopwatch is not null)
        {
            stopwatch.Stop();
            logger.LogDebug("Index table loaded in {Elapsed} ms", stopwatch.ElapsedMilliseconds);
        }

        return indexTable;
    }

    /// <summary>
    /// The file name context taken from the card status serves as the storage id and decides the
    /// generated file name. A different card therefore gets its own index table.
    /// </summary>
    private EntryStore PerformIndexTable(CardStatus swissBitStatus)
    {   
        var indexTableFile = swissBitStatus.ToFileNameContext();
        var location = IndexTableLocation(connectionString, indexTableFile);
        logger.LogDebug("Index table file location: {Location}", location);
        return new IndexTableStorageServiceBuilder(new IndexTableStorageConnectionStringBuilder().SetDataSource(location).SetStorageId(indexTableFile).Build(), loggerFactory).Build();
    }

    /// <summary>
    /// If connectionString names an existing file, that file is used as it is. Otherwise
    /// connectionString is treated as a directory, created if missing, and the generated file name
    /// is joined to it. For example, a directory "data" gives "data/" plus that name.
    /// </summary>
    private static string IndexTableLocation(string connectionString, FileNameContext indexTableFile)
    {
        if (File.Exists(connectionString))
        {
            return connectionString;
        }

        if (!Directory.Exists(connectionString))
        {
            Directory.CreateDirectory(connectionString);
        }

        var relativeFilePath = FileNameGenerator.GetFileName(indexTableFile);
        return Path.Combine(connectionString, relativeFilePath);
    }
    
    private async Task PerformSetupAsync(CardStatus swissBitStatus, StorageStateResult storageState, CancellationToken cancellation)
    {
        var verification = await VerifyOfflineStorageAsync(swissBitStatus, storageState, cancellation).ConfigureAwait(false);
        // Only a verification that completed and came back invalid blocks the session. An
        // incomplete one, such as a tolerated network failure, lets work continue.
        if (verification.Completed && !verification.Result.IsValid())
        {
            throw LicenseInvalidException.FromVerificationResult(new LicenseVerificationResult(verification.Result));
        }
    }
    
    /// <summary>
    /// Reuses the last verification when it completed, was not invalidated, found the storage
    /// valid, and was made for the same product as this card. A card with no product always goes
    /// through a new verification.
    /// </summary>
    private async Task<LicenseVerificationOutcome> VerifyOfflineStorageAsync(CardStatus swissBitStatus, StorageStateResult storageState, CancellationToken cancellation)
    {
        var storage = swissBitStatus.ToStorageInfo();
        var lastVerification = paymeDeviceFactory.LastVerification;
        if (storage.Product is not null && lastVerification is not null && lastVerification.Completed && !lastVerification.Invalidated && lastVerification.Result.Storage.IsValid && lastVerification.Result.Request.Storage.GetProduct() == storage.Product)
        {
            return lastVerification;
        }

        var stopwatch = logger.IsEnabled(LogLevel.Debug) ? Stopwatch.StartNew() : null;
        if (stopwatch is not null)
        {
            logger.LogDebug("Licensing storage...");
        }

        try
        {
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(cancellation);
            linked.CancelAfter(LicenseRenewalTimeout);
            
            var result = await paymeDeviceFactory.VerifyStorageAsync(storageState.DIC, storage, false, linked.Token).ConfigureAwait(false);
            // Network errors and cancellation reported in the result are tolerated, and the result
            // is returned as it is. Any other reported error is thrown.
            if (result.Error is not null && result.Error is not WebException && result.Error is not HttpRequestException && result.Error is not OperationCanceledException)
            {
                throw result.Error;
            }
            
            if (result.Completed && !result.Result.Storage.IsValid)
            {
                // Uses the first error alert's message, which may be null when there are no
                // alerts.
                throw new StorageVerificationException(result.Result.Storage.GetErrorAlerts().FirstOrDefault()?.Message);
            }
            
            if (stopwatch is not null)
            {
                stopwatch.Stop();
                logger.LogDebug("Storage licensed in {Elapsed} ms", stopwatch.ElapsedMilliseconds);
            }

            return result;
        }
        catch (Exception exception)
        {
            if (stopwatch is not null)
            {
                stopwatch.Stop();
                logger.LogDebug(exception, "Licensing storage failed in {Elapsed} ms", stopwatch.ElapsedMilliseconds);
            }
            
            throw;
        }
    }
    
    /// <summary>
    /// A second call does nothing. Disposing goes through OnException, so the connection is also
    /// marked disconnected.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
        {
            return;
        }
        
        if (disposing)
        {
            OnException();
        }

        disposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Called at the start of each public ExecuteAsync. It fails before the caller waits on the
    /// semaphore.
    /// </summary>
    private void ThrowOnDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(nameof(SwissBitStorage), "The storage has been disposed.");
        }
    }
    
    /// <summary>
    /// Snapshot handed to one callback. It exposes the same mounted card, its status, the storage
    /// state and the index table through three interfaces.
    /// </summary>
    private record SwissBitSession(
        IMacSession Swissbit,
        CardStatus SwissBitStatus,
        StorageStateResult StorageState,
        EntryStore IndexTable,
        ILogger Logger) : ISwissBitHolder, IConnection, ISwissBitSession
    {
        IReleaseNotifier ISwissBitHolder.SwissBit => Swissbit;

        MacResult ISwissBitSession.ComputeMac(MacInput input)
        {
            var stopwatch = Logger.IsEnabled(LogLevel.Debug) ? Stopwatch.StartNew() : null;
            // Computes the MAC with the same transaction data that was used when fusing the card.
            var result = ((IMacCalculator)Swissbit).Compute(input, StorageConstants.FuseTransactionData);
            if (stopwatch is not null)
            {
                stopwatch.Stop();
                Logger.LogDebug("MAC computed for {Length} bytes in {Elapsed} ms", input.Length, stopwatch.ElapsedMilliseconds);
            }

            return result;
        }
    }
}
