/*
 * Bundles an absolute URI with a request timeout and a retry interval, both in milliseconds, and
 * validates all three in the constructor, so a constructed instance always holds accepted values.
 */
using System;
using WellaLio.Core.Helpers;

namespace WellaLio.Infrastructure
{
    public sealed class InternetConnectivityMonitorConfiguration
    {
        public InternetConnectivityMonitorConfiguration(Uri uri, int requestTimeout, int retryTimeout)
        {
            if (uri is null)
                throw new ArgumentNullException(nameof(uri));
            // Relative URIs such as "/ping" are rejected because they carry no scheme or host.
            if (!uri.IsAbsoluteUri)
                throw new ArgumentException($"Invalid {nameof(Uri)} format.", nameof(uri));
            Uri = uri;

            if (!TimeoutHelper.IsTimeout(requestTimeout))
                throw new ArgumentOutOfRangeException(nameof(requestTimeout));
            // Unlike the request timeout, whose range TimeoutHelper decides, the retry interval
            // only needs to be strictly positive, so zero fails.
            if (retryTimeout <= 0)
                throw new ArgumentOutOfRangeException(nameof(retryTimeout));

            RequestTimeout = requestTimeout;
            RetryTimeout = retryTimeout;
        }

        public Uri Uri { get; }

        /// <summary>
        /// In milliseconds.
        /// </summary>
        public int RequestTimeout { get; }

        /// <summary>
        /// In milliseconds.
        /// </summary>
        public int RetryTimeout { get; }
    }
}
