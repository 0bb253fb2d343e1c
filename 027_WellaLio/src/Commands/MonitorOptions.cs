/*
 * Holds the settings a monitor needs: an absolute target URL, a request timeout and a retry
 * interval, both in milliseconds. The constructor rejects invalid values, so an instance never
 * holds them.
 */
using System;
using Utilities;

namespace Commands;

   internal sealed class MonitorOptions
   {
       public MonitorOptions(Uri url, int requestTimeoutMilliseconds, int retryTimeoutMilliseconds)
       {
           if (url == null) { throw new ArgumentNullException(nameof(url)); }
           if (!url.IsAbsoluteUri) { throw new ArgumentException("You need to specify values for: scheme, machine and path in URL", nameof(url)); }
           Uri = url;
           // The request timeout must pass the IntValidation check, while the retry timeout must
           // be strictly positive, so a retry of 0 is rejected.
           if (!IntValidation.IsNonNegativeOrUnknown(requestTimeoutMilliseconds)) { throw new ArgumentOutOfRangeException(nameof(requestTimeoutMilliseconds)); }
           if (retryTimeoutMilliseconds <= 0) { throw new ArgumentOutOfRangeException(nameof(retryTimeoutMilliseconds)); }
           RequestTimeoutMilliseconds = requestTimeoutMilliseconds;
           RetryTimeoutMilliseconds = retryTimeoutMilliseconds;
       }
       public Uri Uri { get; }
       public int RequestTimeoutMilliseconds { get; }
       public int RetryTimeoutMilliseconds { get; }
   }
