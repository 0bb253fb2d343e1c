/*
 * Keeps a retry switch and fixed durations in one static class: a two-second reconnect delay, a
 * five-second request timeout, a one-second poll interval and a one-hour cache expiry, shared by
 * all callers.
 */
using System;

namespace Commands
{
    internal static class RetryTimings
    {
        public const bool EnableRetries = true;

        public static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(2);

        public static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(5);

        public static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(1);

        public static readonly TimeSpan CacheExpiration = TimeSpan.FromHours(1);
    }
}
