/*
 * Wraps a MemoryCache and records every key it stores through SetAsync or GetOrCreateAsync, so
 * that ClearAsync can remove those entries without disposing the cache. Each public operation runs
 * under one async lock, so calls are handled one at a time. The key set has its own monitor lock
 * because the eviction callback can run on another thread outside that async lock. Keys leave the
 * set when the callback reports an eviction for any reason other than replacement.
 */
namespace WellaLio.Application.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Extensions.Caching.Memory;
    using Microsoft.Extensions.Options;
    using WellaLio.Core.Helpers;

    internal sealed class MemoryCachingService : IDisposable
    {
        private readonly MemoryCache memoryCache;
        /// <summary>
        /// Uses ordinal comparison; it is read or changed only inside lock(this.keys).
        /// </summary>
        private readonly ISet<string> keys;
        private bool disposed;
        private readonly AsyncLock syncRoot;

        public MemoryCachingService(IOptions<MemoryCacheOptions> options)
        {
            this.keys = new HashSet<string>(StringComparer.Ordinal);
            this.memoryCache = new MemoryCache(options);
            this.syncRoot = new AsyncLock();
        }

        public async Task SetAsync<T>(string key, T value, MemoryCacheEntryOptions options, CancellationToken cancellationToken = default)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // The entry is stored and its key recorded under the same lock, so a concurrent
            // ClearAsync cannot snapshot the keys between the two steps.
            using (await this.syncRoot.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                // The callback drops the key from the tracked set once the entry is evicted. This
                // happens on expiry or removal; a replaced entry keeps its key.
                options.RegisterPostEvictionCallback(this.OnEntryEvicted);

                this.memoryCache.Set(key, value, options);
                lock (this.keys)
                {
                    this.keys.Add(key);
                }
            }
        }

        public async Task<T> GetOrCreateAsync<T>(string key, Func<ICacheEntry, Task<T>> valueFactory, CancellationToken cancellationToken = default)
        {
            if (valueFactory == null)
            {
                throw new ArgumentNullException(nameof(valueFactory));
            }

            using (await this.syncRoot.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                var result = await this.memoryCache.GetOrCreateAsync(key, async (ICacheEntry entry) =>
                {
                    return await valueFactory(entry).ConfigureAwait(false);
                }).ConfigureAwait(false);

                // The key is recorded whether the value came from the cache or from valueFactory.
                lock (this.keys)
                {
                    this.keys.Add(key);
                }

                return result;
            }
        }

        public async Task ClearAsync(CancellationToken cancellationToken = default)
        {
            using (await this.syncRoot.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                List<string> snapshot;
                lock (this.keys)
                {
                    // A copy is taken because eviction callbacks started by the removals below
                    // remove keys from the live set, and enumerating that set while it changes
                    // would throw.
                    snapshot = new List<string>(this.keys);
                }

                foreach (var key in snapshot)
                {
                    this.memoryCache.Remove(key);
                }
            }
        }

        public async Task RemoveAsync(string key, CancellationToken cancellationToken = default)
        {
            using (await this.syncRoot.LockAsync(cancellationToken).ConfigureAwait(false))
            {
                // The eviction callback drops the key from the tracked set.
                this.memoryCache.Remove(key);
            }
        }

        private void OnEntryEvicted(object key, object value, EvictionReason reason, object state)
        {
            // Setting an existing key evicts the old entry with Replaced while the key still holds
            // a new entry, so it must stay tracked.
            if (reason == EvictionReason.Replaced)
            {
                return;
            }

            lock (this.keys)
            {
                this.keys.Remove((string)key);
            }
        }

        private void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.memoryCache.Dispose();
                    this.syncRoot.Dispose();
                }

                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);

            GC.SuppressFinalize(this);
        }
    }
}
