/*
 * Uploads print documents to an FTP location and sends a second kind of single-file request to an
 * ftp URI, wrapping each in RetryHelper with the configured retry count and delay. Both public
 * operations take credentials from the target URI's user info, falling back to the configured base
 * URI. They then build a fresh FtpWebRequest for each attempt through CreateRequest, which sets
 * binary, passive, non-keep-alive mode and the capped connect timeout. IO, web and socket
 * exceptions are the ones offered for retry, and LogRetry logs a warning when another attempt
 * follows or an error when none does.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Messages;

namespace App.Printing;

/// <summary>
/// <see cref="Uri"/> <see cref="FtpWebRequest"/>-based destination stream creator.
/// </summary>
sealed class FtpClient : Conversions.DocumentUploader
{
    /// <summary>
    /// Supplies the base URI, retry count, retry delay and connect timeout that every request
    /// reads.
    /// </summary>
    readonly Conversions.FtpConnectionOptions options;

    readonly ILogger logger;

    public FtpClient(Conversions.FtpConnectionOptions destinationStreamOptions, ILoggerFactory loggerFactory)
    {
        if (loggerFactory is null)
            throw new ArgumentNullException(Strings.LoggerFactoryParameter());

        options = destinationStreamOptions ?? throw new ArgumentNullException(Strings.OptionsParameter());
        logger = loggerFactory.CreateLogger<FtpClient>();
    }

    /// <inheritdoc/>
    public Task<FileStream?> OpenReadAsync(Conversions.ReceiptFilter filter, CancellationToken cancellationToken = default)
    {
        throw new NotImplementedException(Strings.OpenReadNotSupported());
    }

    /// <inheritdoc/>
    public async Task DownloadAsync(Uri uri, CancellationToken cancellationToken)
    {
        if (uri is null)
            throw new ArgumentNullException(Strings.UriParameter());

        if (!uri.Scheme.Equals(Uri.UriSchemeFtp, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException(Strings.UnsupportedSchemePrefix() + uri.Scheme + Strings.UnsupportedSchemeSuffix(), Strings.UriParameter());

        cancellationToken.ThrowIfCancellationRequested();

        // Credentials in the given URI win, then those in the configured base URI; with neither,
        // no explicit credentials are set on the request.
        NetworkCredential? credential = GetCredential(uri) ?? GetCredential(options.Uri);

        await Conversions.RetryHelper.ExecuteAsync(ExecuteAsync, options.RetryCount, options.RetryDelay, static ex => ex is IOException || ex is WebException || ex is SocketException, LogRetry, cancellationToken);

        async Task ExecuteAsync(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            logger.LogDebug(Strings.GetTableString2576(), uri);

            // A new request is built on each attempt because a WebRequest cannot be sent twice;
            // the method name comes from Strings.
            var fileDeleteRequest = CreateRequest(uri, Strings.GetTableString2577(), credential);

            try
            {
                using var fileDeleteResponse = (FtpWebResponse)(await fileDeleteRequest.GetResponseAsync().ConfigureAwait(false));

                logger.LogInformation(Strings.GetTableString2578(), fileDeleteResponse.StatusDescription);
            }
            // not an error
            catch (WebException ex) when (ex.Response is FtpWebResponse ftpWebResponse && ftpWebResponse.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
            {
                // The error response carried by the exception is disposed here, and a 550
                // file-unavailable reply ends the attempt as a success, so it is not retried; any
                // other WebException propagates to RetryHelper.
                using (ftpWebResponse)
                {
                    logger.LogInformation(ex, Strings.GetTableString2579(), uri);
                }
            }
        }

        void LogRetry(Exception ex, bool willRetry)
        {
            if (willRetry)
                logger.LogWarning(ex, Strings.DownloadRetryWarning(), uri);
            else
                logger.LogError(ex, Strings.DownloadFailedError(), uri);
        }
    }

    /// <inheritdoc/>
    public async Task<Uri> UploadAsync(Conversions.PrintDocument dataStreamFactory, CancellationToken cancellationToken)
    {
        if (dataStreamFactory is null)
            throw new ArgumentNullException(Strings.DocumentParameter());

        cancellationToken.ThrowIfCancellationRequested();

        var destinationUri = options.Uri;
        var uriPart = Conversions.MediaFileExtensions.GetFileName(dataStreamFactory);

        var uri = new Uri(destinationUri, uriPart);

        // Same fallback order as in DownloadAsync, checked against the resolved file URI first.
        NetworkCredential? credential = GetCredential(uri) ?? GetCredential(destinationUri);

        await Conversions.RetryHelper.ExecuteAsync(ExecuteAsync, options.RetryCount, options.RetryDelay, static ex => ex is IOException || ex is WebException || ex is SocketException, LogRetry, cancellationToken);

        return uri;

        async Task ExecuteAsync(CancellationToken token)
        {
            token.ThrowIfCancellationRequested();

            logger.LogDebug(Strings.GetTableString2580(), uri);

            var uploadRequest = CreateRequest(uri, Strings.GetTableString2581(), credential);

            // The request stream is closed before GetResponseAsync so that the data transfer
            // completes before the server's final reply is read.
            using (var uploadStream = await uploadRequest.GetRequestStreamAsync().ConfigureAwait(false))
            {
                await dataStreamFactory.WriteToAsync(uploadStream, token).ConfigureAwait(false);
            }

            using var uploadResponse = (FtpWebResponse)(await uploadRequest.GetResponseAsync().ConfigureAwait(false));

            logger.LogInformation(Strings.GetTableString2582(), uploadResponse.StatusDescription);
        }

        void LogRetry(Exception ex, bool willRetry)
        {
            if (willRetry)
                logger.LogWarning(ex, Strings.UploadRetryWarning(), uri);
            else
                logger.LogError(ex, Strings.UploadFailedError(), uri);
        }
    }

    static NetworkCredential? GetCredential(Uri uri)
    {
        // https://tools.ietf.org/html/rfc1738 -- According to RFC 1738, the username and password, if present, are encoded using US-ASCII.
        if (string.IsNullOrEmpty(uri.UserInfo))
            return null;

        // Splitting into at most two parts keeps any further colons in the password: user:pa:ss
        // gives user and pa:ss.
        var parts = uri.UserInfo.Split(new[] { ':' }, 2);
        #pragma warning disable RCS1146 // Use conditional access.
        // Percent-escapes are decoded, so a%40b becomes a@b.
        var username = Uri.UnescapeDataString(parts[0]);
        #pragma warning restore RCS1146 // Use conditional access.
        // User info with no colon gets its password from Strings.DefaultPassword().
        var password = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : Strings.DefaultPassword();

        return new NetworkCredential(username, password);
    }

    FtpWebRequest CreateRequest(Uri uri, string method, NetworkCredential? credential)
    {
        var request = (FtpWebRequest)WebRequest.Create(uri);

        request.Method = method;
        request.UseBinary = true;
        request.UsePassive = true;
        // Each request uses its own control connection, which is closed after the reply.
        request.KeepAlive = false;
        var timeout = options.ConnectTimeout.TotalMilliseconds;

        // TotalMilliseconds is a double and values beyond int range are capped: 30 s gives 30000,
        // TimeSpan.MaxValue gives int.MaxValue, and an infinite TimeSpan gives -1, which
        // FtpWebRequest treats as no timeout.
        request.Timeout = timeout > int.MaxValue ? int.MaxValue : (int)timeout;

        if (credential is null)
            return request;

        request.Credentials = credential;

        return request;
    }
}
