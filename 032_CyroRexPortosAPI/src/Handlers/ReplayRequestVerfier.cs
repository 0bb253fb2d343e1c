using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using System;

namespace CyroRex.Portos.API.Handlers
{
    internal static class MemoryCacheExtensions
    {
        public static bool Contains(this MemoryCache self, object key)
        {
            return self.TryGetValue(key, out _);
        }
    }

    public sealed class ReplayRequestVerfierOptions
    {
        public TimeSpan RequestMaxAge { get; set; }

        public ReplayRequestVerfierOptions()
        {
        }
    }

    /// <summary>
    /// Remembers accepted nonces for RequestMaxAge and rejects repeats or stale timestamps.
    /// </summary>
    public sealed class ReplayRequestVerfier
    {
        private readonly ISystemClock systemClock;
        private readonly MemoryCache cache;

        public ReplayRequestVerfier(ISystemClock systemClock, TimeSpan requestMaxAge)
        {
            this.systemClock = systemClock ?? throw new ArgumentNullException(nameof(systemClock));
            RequestMaxAge = requestMaxAge;

            // Expired nonces are scanned out once per window.
            var options = new MemoryCacheOptions { ExpirationScanFrequency = requestMaxAge };
            cache = new MemoryCache(options);
        }

        public TimeSpan RequestMaxAge { get; }

        public bool IsReplayRequest(string nonce, DateTime requestTimeStamp)
        {
            // Check nonce inside window.
            var containsNonce = cache.Contains(nonce);
            if (containsNonce)
                return true;

            // Check request age against RequestMaxAge.
            var now = systemClock.UtcNow;
            // A timestamp further than RequestMaxAge in the future is rejected too. The result also depends
            // on the DateTime kind when it is compared with UtcNow.
            var requestAge = now - requestTimeStamp;
            if (requestAge.Duration() > RequestMaxAge)
            {
                return true;
            }

            // Not replay request.
            var absoluteExpirationTime = systemClock.UtcNow.Add(RequestMaxAge + (requestAge < TimeSpan.Zero ? requestAge.Duration() : TimeSpan.Zero));
            // A nonce is stored only after it is accepted, for one window past the later of now and
            // its timestamp. A request rejected as too old leaves no nonce behind.
            cache.Set(nonce, requestTimeStamp, absoluteExpirationTime);

            return false;
        }
    }
}
