/*
 * Caches subjects per cash register code in a private in-memory cache, so repeated lookups skip
 * the underlying SubjectProvider. On a miss, GetAsync hands the cache a factory that builds the
 * subject. That factory makes the entry expire at the certificate's NotAfter time or when a
 * freshly produced expiration token signals, whichever comes first. The instance owns its
 * MemoryCache and provider and releases both on Dispose.
 */
#region Imports

using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace WellaLio.Application.Services
{
    internal sealed class CachedSubjectProvider : ISubjectProvider, IDisposable
    {
        private readonly MemoryCache memoryCache;
        private readonly MemoryCacheProvider memoryCacheProvider;

        public CachedSubjectProvider(
            ExpirationTokenProducer expirationTokenProducer,
            IDateTimeProvider dateTimeProvider,
            IIdentityManager identityManager,
            ICertificateManager certificateManager,
            ILogger logger)
        {
            this.ExpirationTokenProducer = expirationTokenProducer ?? throw new ArgumentNullException(nameof(expirationTokenProducer));
            this.Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // Each instance gets its own MemoryCache, so entries are not shared with other caches
            // and are dropped when this object is disposed.
            this.memoryCache = new MemoryCache(new MemoryCacheOptions());
            this.memoryCacheProvider = new MemoryCacheProvider(this.memoryCache);
            this.Cache = new CachingService(this.memoryCacheProvider);
            // The wrapped provider is built here from the injected services rather than injected
            // itself, and every cache miss goes through it.
            this.SubjectProvider = new SubjectProvider(dateTimeProvider, identityManager, certificateManager);
        }

        public ILogger Logger { get; }

        private ExpirationTokenProducer ExpirationTokenProducer { get; }

        private SubjectProvider SubjectProvider { get; }

        private CachingService Cache { get; }

        public async Task<Subject> GetAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            // The ORPCode is converted to string for the key, so codes with the same string form
            // share one entry.
            var result = await this.Cache.GetOrAddAsync((string)cashRegisterCode, (cacheEntry) =>
            {
                return CreateSubjectEntryAsync(cashRegisterCode, cacheEntry, cancellationToken);
            }).ConfigureAwait(false);
            return result;
        }

        private async Task<Subject> CreateSubjectEntryAsync(ORPCode cashRegisterCode, ICacheEntry entry, CancellationToken cancellationToken)
        {
            this.Logger.LogDebug("Creating subject cache entry for cash register code '{cashRegisterCode}'.", cashRegisterCode);
            var result = await this.SubjectProvider.GetAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            // The certificate's end of validity caps the entry's lifetime even if no other change
            // signals.
            var absoluteExpiration = result.Certificate.X509Certificate2.NotAfter;

            // A new token is requested for each entry; when it signals, the cache drops this entry
            // regardless of the absolute expiration.
            var expirationToken = this.ExpirationTokenProducer();
            // The logging callback is attached only when debug logging is enabled, so otherwise
            // nothing is registered on the token.
            if (this.Logger.IsEnabled(LogLevel.Debug))
            {
                expirationToken.RegisterChangeCallback(OnCacheEntryExpired, cashRegisterCode);
            }

            entry.AbsoluteExpiration = absoluteExpiration;
            entry.AddExpirationToken(expirationToken);

            return result;
        }

        private void OnCacheEntryExpired(object obj)
        {
            // The state passed at registration is the ORPCode; state of any other type is ignored.
            if (obj is ORPCode cashRegisterCode)
            {
                this.Logger.LogDebug("Dropping subject cache entry for cash register code '{cashRegisterCode}'.", cashRegisterCode);
            }
        }

        #region IDisposable

        public void Dispose()
        {
            // The provider is disposed before the cache it wraps.
            this.memoryCacheProvider.Dispose();
            this.memoryCache.Dispose();
        }

        #endregion IDisposable
    }
}
