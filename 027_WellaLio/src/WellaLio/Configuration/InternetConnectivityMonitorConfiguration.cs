/*
 * Holds two millisecond timeouts for the connectivity monitor, each checked by its setter. Both
 * constructors assign through those setters, so defaults and copied values are validated the same
 * way. By default the retry interval is 15,000 ms (15 s) and the request timeout is 5,000 ms.
 */
using System;
using WellaLio.Core.Helpers;

namespace WellaLio.Configuration
{
    public sealed record InternetConnectivityMonitorConfiguration
    {
        public const int DefaultRetryTimeoutMilliseconds = 15_000;
        public const int DefaultRequestTimeoutMilliseconds = 5000;

        private int retryTimeout;
        private int requestTimeout;

        public InternetConnectivityMonitorConfiguration()
        {
            RetryTimeoutMilliseconds = DefaultRetryTimeoutMilliseconds;
            RequestTimeoutMilliseconds = DefaultRequestTimeoutMilliseconds;
        }

        public InternetConnectivityMonitorConfiguration(InternetConnectivityMonitorConfiguration configuration)
        {
            if (configuration is null)
                throw new ArgumentNullException(nameof(configuration));

            RetryTimeoutMilliseconds = configuration.RetryTimeoutMilliseconds;
            RequestTimeoutMilliseconds = configuration.RequestTimeoutMilliseconds;
        }

        public int RetryTimeoutMilliseconds
        {
            get => retryTimeout;
            set
            {
                // Zero and every negative value throw, including -1 (Timeout.Infinite).
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(nameof(value));

                retryTimeout = value;
            }
        }

        public int RequestTimeoutMilliseconds
        {
            get => requestTimeout;
            set
            {
                // Unlike the retry value, the accepted range here comes from
                // TimeoutHelper.IsNonzeroTimeout rather than an inline comparison.
                if (TimeoutHelper.IsNonzeroTimeout(value) == false)
                    throw new ArgumentOutOfRangeException(nameof(value));

                requestTimeout = value;
            }
        }
    }
}
