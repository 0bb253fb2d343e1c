/*
 * Serves Subject objects keyed by cash register code from an in-memory cache, loading them through
 * an inner SubjectProvider built from the date-time, identity and certificate services passed to
 * the constructor. Each cached entry expires at its certificate's NotAfter time or when the change
 * token for its cash register code fires, whichever comes first. InitializeAsync reloads every
 * subject and refills the cache, GetAsync fills a missing entry on demand, and GetAllAsync always
 * goes to the inner provider and never reads the cache. Dispose releases the cache this instance
 * owns.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using WellaLio.Core.Data;
using WellaLio.Core.Services;

namespace WellaLio.Application.Services
{
    internal sealed class CachedSubjectProvider : ISubjectProvider, IDisposable
    {
        #region Constructors

        public CachedSubjectProvider(ISubjectChangeTokenProvider subjectChangeTokenProvider, IDateTimeProvider dateTimeProvider,
            IIdentityManager identityManager, ICertificateManager certificateManager, ILogger<CachedSubjectProvider> logger)
        {
            SubjectChangeTokenProvider = subjectChangeTokenProvider ?? throw new ArgumentNullException(nameof(subjectChangeTokenProvider));
            Logger = logger ?? throw new ArgumentNullException(nameof(logger));

            // The cache is created and owned here, and Dispose releases it.
            Cache = new MemoryCachingService(new MemoryCacheOptions());

            // The inner provider is built here from three of the constructor arguments, so those
            // three are not stored on this class.
            SubjectProvider = new SubjectProvider(dateTimeProvider, identityManager, certificateManager);
        }

        #endregion

        #region Properties

        public ILogger<CachedSubjectProvider> Logger { get; }

        private ISubjectChangeTokenProvider SubjectChangeTokenProvider { get; }

        private SubjectProvider SubjectProvider { get; }

        private MemoryCachingService Cache { get; }

        #endregion

        #region ISubjectProvider Members

        public async Task InitializeAsync(CancellationToken cancellationToken)
        {
            // Subjects are fetched before the cache is cleared, so if the fetch throws, the
            // existing entries stay in place.
            IReadOnlyCollection<Subject> subjects = await SubjectProvider.GetAllAsync(cancellationToken).ConfigureAwait(false);

            await Cache.ClearAsync(cancellationToken).ConfigureAwait(false);

            foreach (Subject subject in subjects)
            {
                MemoryCacheEntryOptions cacheEntryOptions = CreateMemoryCacheEntryOptions(subject);

                // The key is the cash register code cast to string, the same cast GetAsync uses,
                // so entries written here are found there.
                await Cache.SetAsync((string)subject.Identity.OrganizationUnit.CashRegisterCode, subject, cacheEntryOptions).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// All subjects, read from the identities and certificates (the cache holds them one by one).
        /// </summary>
        public Task<IReadOnlyCollection<Subject>> GetAllAsync(CancellationToken cancellationToken)
        {
            return SubjectProvider.GetAllAsync(cancellationToken);
        }

        public async Task<Subject> GetAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            // On a miss the factory loads the subject from the inner provider and gives the entry
            // the same expiry rules that InitializeAsync uses.
            return await Cache.GetOrCreateAsync((string)cashRegisterCode, async cacheEntry =>
            {
                Logger.LogDebug("Creating subject cache entry for cash register code '{cashRegisterCode}'.", cashRegisterCode.ToString());
                Subject subject = await SubjectProvider.GetAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
                MemoryCacheEntryOptions cacheEntryOptions = CreateMemoryCacheEntryOptions(subject);
                cacheEntry.SetOptions(cacheEntryOptions);

                return subject;
            }, cancellationToken).ConfigureAwait(false);
        }

        #endregion

        /// <summary>
        /// Builds the expiry rules for one subject: an absolute expiry at the certificate's
        /// NotAfter, plus the change token for its cash register code. Whichever fires first evicts
        /// the entry; for example, a token that fires before NotAfter drops the entry early.
        /// </summary>
        private MemoryCacheEntryOptions CreateMemoryCacheEntryOptions(Subject subject)
        {
            ORPCode cashRegisterCode = subject.Identity.OrganizationUnit.CashRegisterCode;
            // NotAfter is a local DateTime, which becomes a DateTimeOffset through implicit
            // conversion when it is assigned to AbsoluteExpiration.
            DateTime certificateExpiryDate = subject.Certificate.X509Certificate2.NotAfter;

            IChangeToken changeToken = SubjectChangeTokenProvider.GetChangeToken(cashRegisterCode);

            // The callback only writes a debug message. It is registered only when debug logging
            // is on at the moment the entry is built.
            if (Logger.IsEnabled(LogLevel.Debug))
                changeToken.RegisterChangeCallback(OnCacheEntryExpired, cashRegisterCode);

            MemoryCacheEntryOptions cacheEntryOptions = new MemoryCacheEntryOptions()
            {
                AbsoluteExpiration = certificateExpiryDate
            };

            // Adding the token lets a change for this cash register code evict the entry before
            // the certificate expires.
            cacheEntryOptions.AddExpirationToken(changeToken);

            return cacheEntryOptions;
        }

        private void OnCacheEntryExpired(object obj)
        {
            // The callback state is the cash register code passed at registration, and the type
            // check ignores any other state.
            if (obj is ORPCode cashRegisterCode)
                Logger.LogDebug("Dropping subject cache entry for cash register code '{cashRegisterCode}'.", cashRegisterCode.ToString());
        }

        #region IDisposable Members

        private bool disposed;

        /// <summary>
        /// Guarded by the disposed flag, so repeated calls dispose the cache only once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    Cache.Dispose();
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
