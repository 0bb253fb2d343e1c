/*
 * Caches subjects, looked up by cash register code, in front of a SubjectProvider built from the
 * injected clock, identity and certificate services. The full collection sits under one fixed key
 * and each subject under its code's string form. GetAllAsync and GetAsync fill these entries
 * lazily, and RefreshAsync fills them all at once. Every entry is tied to a change token from
 * SubjectChangeTokenProvider, and single subjects also expire when their certificate's NotAfter
 * passes. When debug logging is on, a firing token is logged and evicts the full-collection entry.
 */
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using WellaLio;
using WellaLio.Core.Services;
using ReceiptMapping;

namespace CashRegisterCache;

internal sealed class SubjectCacheProvider : ISubjectProvider, IDisposable
{
    /// <summary>
    /// Key of the full-collection entry; single subjects are keyed by their code's string, so both
    /// kinds share one key space.
    /// </summary>
    private const string ALL_CASH_REGISTER_CODE = "ALL";

    private readonly ILogger<SubjectCacheProvider> logger;

    private readonly SubjectChangeTokenProvider subjectChangeTokenProvider;

    private readonly SubjectProvider subjectProvider;

    private readonly AsyncMemoryCache cache;

    private bool disposed;

    public SubjectCacheProvider
    (
        SubjectChangeTokenProvider subjectChangeTokenProvider,
        IDateTimeProvider dateTimeProvider,
        IIdentityManager identityManager,
        ICertificateManager certificateManager,
        ILogger<SubjectCacheProvider> logger
    )
    {
        ArgumentNullException.ThrowIfNull(subjectChangeTokenProvider);
        ArgumentNullException.ThrowIfNull(logger);

        this.subjectChangeTokenProvider = subjectChangeTokenProvider;
        this.logger = logger;

        // The cache and the subject provider are created and owned here, unlike the injected token
        // provider.
        cache = new AsyncMemoryCache(new MemoryCacheOptions());
        subjectProvider = new SubjectProvider(dateTimeProvider, identityManager, certificateManager);
    }

    public ILogger<SubjectCacheProvider> Logger => logger;

    private SubjectChangeTokenProvider SubjectChangeTokenProvider => subjectChangeTokenProvider;

    private SubjectProvider SubjectProvider => subjectProvider;

    private AsyncMemoryCache Cache => cache;

    public async Task RefreshAsync(CancellationToken cancellationToken)
    {
        // The fetch runs before the clear, so if it throws, the existing entries stay in place.
        var collection = await SubjectProvider.GetAllAsync(cancellationToken).ConfigureAwait(false);

        await Cache.ClearAsync(cancellationToken).ConfigureAwait(false);

        var cacheEntryOptions = GetMemoryCacheEntryOptions(collection);

        // The sets get CancellationToken.None, so once the cache is cleared, the caller's token no
        // longer reaches the repopulation.
        await Cache.SetAsync(ALL_CASH_REGISTER_CODE, collection, cacheEntryOptions, CancellationToken.None).ConfigureAwait(false);

        foreach (var item in collection)
        {
            // Each subject gets its own options, with its own change token and its certificate's
            // expiry.
            cacheEntryOptions = GetMemoryCacheEntryOptions(item);

            // The key is the code cast to string, the same form GetAsync looks up, so refreshed
            // entries serve later single lookups.
            await Cache.SetAsync((string)item.CashRegisterCode, item, cacheEntryOptions, CancellationToken.None).ConfigureAwait(false);
        }
    }

    public async Task<IReadOnlyCollection<Subject>> GetAllAsync(CancellationToken cancellationToken)
    {
        // On a miss, the factory fetches the whole set and ties the entry to the all-codes token;
        // on a hit, the stored collection is returned without calling the provider.
        var result = await Cache.GetOrCreateAsync
        (
            ALL_CASH_REGISTER_CODE,
            async (cacheEntry) =>
            {
                var result = await SubjectProvider.GetAllAsync(cancellationToken).ConfigureAwait(false);

                Logger.LogDebug("Get all {Count} subject(s).", result.Count);

                var cacheEntryOptions = GetMemoryCacheEntryOptions(result);

                cacheEntry.SetOptions(cacheEntryOptions);

                return result;
            },
            cancellationToken
        ).ConfigureAwait(false);

        return result!.ToReadOnlyCollection();
    }

    public async Task<Subject> GetAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
    {
        // On a miss, the subject is fetched and stored with an absolute expiry at its
        // certificate's NotAfter; a certificate ending at midnight makes the entry lapse then,
        // even if no token fires.
        var result = await Cache.GetOrCreateAsync
        (
            (string)cashRegisterCode,
            async (cacheEntry) =>
            {
                Logger.LogDebug("Get subject {CashRegisterCode}.", cashRegisterCode.ToString());

                var result = await SubjectProvider.GetAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);

                var cacheEntryOptions = GetMemoryCacheEntryOptions(result);

                cacheEntry.SetOptions(cacheEntryOptions);

                return result;
            },
            cancellationToken
        ).ConfigureAwait(false);

        return result!;
    }

    private MemoryCacheEntryOptions GetMemoryCacheEntryOptions(IReadOnlyCollection<Subject> collection)
    {
        // Null asks for the token covering all codes; the callback state stays null, so OnChange
        // logs the all-codes message.
        var changeToken = SubjectChangeTokenProvider.GetChangeToken(null);

        if (Logger.IsEnabled(LogLevel.Debug))
        {
            changeToken.RegisterChangeCallback(OnChange, default);
        }

        var cacheEntryOptions = new MemoryCacheEntryOptions();
        cacheEntryOptions.AddExpirationToken(changeToken);

        return cacheEntryOptions;
    }

    private MemoryCacheEntryOptions GetMemoryCacheEntryOptions(Subject subject)
    {
        var cashRegisterCode = subject.CashRegisterCode;
        // Reads through the certificate, so a subject whose Certificate is null fails here before
        // anything is cached.
        var notAfter = subject.Certificate.X509Certificate2.NotAfter;

        var changeToken = SubjectChangeTokenProvider.GetChangeToken(cashRegisterCode);

        if (Logger.IsEnabled(LogLevel.Debug))
        {
            // Passing the code as state lets OnChange tell which register's token fired.
            changeToken.RegisterChangeCallback(OnChange, cashRegisterCode);
        }

        var cacheEntryOptions = new MemoryCacheEntryOptions { AbsoluteExpiration = notAfter };
        cacheEntryOptions.AddExpirationToken(changeToken);

        return cacheEntryOptions;
    }

    /// <summary>
    /// Whichever code fired, only the full-collection entry is removed, and a failed removal is
    /// logged rather than rethrown.
    /// </summary>
    private async void OnChange(object? obj)
    {
        if (obj is ORPCode cashRegisterCode)
        {
            Logger.LogDebug("Change token was raised for cash register code {CashRegisterCode}.", cashRegisterCode.ToString());
        }
        else
        {
            Logger.LogDebug("Change token was raised for all cash register codes.");
        }

        try
        {
            await Cache.RemoveAsync(ALL_CASH_REGISTER_CODE, default).ConfigureAwait(false);

            Logger.LogDebug("Change token was raised for all cash register codes.");
        }
        catch (Exception e)
        {
            Logger.LogError(e, "An error occurred while renewing task of the cache.");
        }
    }

    /// <summary>
    /// The disposed flag makes repeated calls no-ops; only the cache is released, and the injected
    /// token provider is left to its owner.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposed)
            return;

        if (disposing)
        {
            Cache.Dispose();
        }

        disposed = true;
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
