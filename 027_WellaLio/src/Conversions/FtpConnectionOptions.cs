/*
 * Holds settings for one FTP endpoint; the constructor accepts only a non-null URI with the ftp
 * scheme, matched without regard to case.
 */
using System;

namespace Conversions;

internal record FtpConnectionOptions
{
    public FtpConnectionOptions(Uri uri)
    {
        if (uri == null) throw new ArgumentNullException(nameof(Uri));
        if (!uri.Scheme.Equals(Uri.UriSchemeFtp, StringComparison.OrdinalIgnoreCase)) throw new ArgumentException($"Unsupported Uri scheme '{uri.Scheme}'. Only 'ftp' is supported.", nameof(Uri));

        Uri = uri;
    }

    public Uri Uri { get; }
    /// <summary>
    /// Defaults are three retries, a 45-second connect timeout and a 3-second retry delay,
    /// changeable only during construction.
    /// </summary>
    public int RetryCount { get; init; } = 3;
    public TimeSpan ConnectTimeout { get; init; } = TimeSpan.FromSeconds(45);
    public TimeSpan RetryDelay { get; init; } = TimeSpan.FromSeconds(3);
}
