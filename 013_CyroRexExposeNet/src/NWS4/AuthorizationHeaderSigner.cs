using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using CommunityToolkit.Diagnostics;
using Microsoft.Extensions.Logging;

namespace CyroRex.NWS4;

/// <summary>
/// Signs HTTP requests with an NWS4-HMAC-SHA256 Authorization header:
/// <c>NWS4-HMAC-SHA256 Credential=&lt;public key&gt;,SignedHeaders=host;x-nd-content-sha256;x-nd-date,Signature=&lt;hex&gt;</c>.
/// The signature is HMAC-SHA256, keyed by HMAC-SHA256("NWS4" + private key, yyyyMMdd of the
/// timestamp), over "NWS4-HMAC-SHA256\n" + timestamp + "\n" + public key + "\n" + hex SHA-256 of the
/// canonical request (method, path, sorted query, signed headers, their names and the body hash,
/// one per line).
/// </summary>
public sealed class AuthorizationHeaderSigner
{
    public const string DefaultScheme = "NWS4-HMAC-SHA256";

    private readonly AuthorizationHeaderSignerOptions _options;
    private readonly IDateTimeProvider _dateTimeProvider;
    private readonly ILogger _logger;

    public AuthorizationHeaderSigner(AuthorizationHeaderSignerOptions options, IDateTimeProvider dateTimeProvider, ILogger<AuthorizationHeaderSigner> logger)
    {
        Guard.IsNotNull(options);
        Guard.IsNotNull(dateTimeProvider);
        Guard.IsNotNull(logger);

        _options = options;
        _dateTimeProvider = dateTimeProvider;
        _logger = logger;
    }

    public async Task SignRequestAsync(HttpRequestMessage requestMessage, string publicKey, string privateKey, CancellationToken cancellationToken = default)
    {
        Guard.IsNotNull(requestMessage);
        Guard.IsNotNull(requestMessage.RequestUri);

        var timestamp = _dateTimeProvider.UtcNow;
        // A request without content is hashed as an empty byte array.
        var body = requestMessage.Content is null
            ? Array.Empty<byte>()
            : await requestMessage.Content.ReadAsByteArrayAsync(cancellationToken).ConfigureAwait(false);
        // Lowercase hex. The same string goes into the canonical request and into the
        // x-nd-content-sha256 header.
        var contentSHA256 = Convert.ToHexStringLower(SHA256.HashData(body));

        // A separate header set holding only host, x-nd-date and x-nd-content-sha256. These alone
        // are signed, whatever other headers the request carries.
        var headers = new HttpRequestHeaders();
        headers.TrySetHost(requestMessage.RequestUri);
        headers.SetXNDDate(timestamp);
        headers.SetXNDContentSHA256(contentSHA256);

        // Passes the configured scheme. The default scheme applies only when ComputeSignature is
        // called directly.
        var result = ComputeSignature(timestamp, requestMessage.RequestUri, requestMessage.Method.Method, headers,
            contentSHA256, publicKey, privateKey, _logger, _options.Scheme);

        // Removing first keeps a request that is signed again from carrying two values. The date
        // is taken from the signed set, so it matches the signed text exactly.
        requestMessage.Headers.Remove(HttpRequestHeaders.XNDDate);
        requestMessage.Headers.Remove(HttpRequestHeaders.XNDContentSHA256);
        requestMessage.Headers.TryAddWithoutValidation(HttpRequestHeaders.XNDDate, headers.Items[HttpRequestHeaders.XNDDate]);
        requestMessage.Headers.TryAddWithoutValidation(HttpRequestHeaders.XNDContentSHA256, contentSHA256);
        requestMessage.Headers.Authorization = new AuthenticationHeaderValue(result.Scheme,
            $"Credential={result.PublicKey},SignedHeaders={result.SignedHeaders},Signature={result.Signature}");
    }

    public static ComputeSignatureResult ComputeSignature(
        DateTime timestamp,
        Uri requestUrl,
        string method,
        HttpRequestHeaders headers,
        string contentSHA256,
        string publicKey,
        string privateKey,
        ILogger logger,
        string scheme = DefaultScheme)
    {
        Guard.IsNotNull(requestUrl);
        Guard.IsNotNull(headers);

        var isoTimestamp = timestamp.ToUniversalTime().ToString(HttpRequestHeaders.DateFormat, CultureInfo.InvariantCulture);
        // Both lists come from Items in the same enumeration order, so the names and the header
        // lines line up.
        var signedHeaders = string.Join(";", headers.Items.Keys.Select(k => k.ToLowerInvariant()));
        // Names are lowercased and values trimmed before signing.
        var canonicalHeaders = string.Concat(headers.Items.Select(h => $"{h.Key.ToLowerInvariant()}:{h.Value.Trim()}\n"));

        // An empty path is signed as "/".
        var canonicalRequest = new StringBuilder()
            .Append(method.ToUpperInvariant()).Append('\n')
            .Append(string.IsNullOrEmpty(requestUrl.AbsolutePath) ? "/" : requestUrl.AbsolutePath).Append('\n')
            .Append(CanonicalizeQuery(requestUrl.Query)).Append('\n')
            .Append(canonicalHeaders).Append('\n')
            .Append(signedHeaders).Append('\n')
            .Append(contentSHA256)
            .ToString();

        var stringToSign = $"{scheme}\n{isoTimestamp}\n{publicKey}\n{Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(canonicalRequest)))}";
        // The key uses the first eight characters of the formatted timestamp, the yyyyMMdd day, so
        // it changes with each UTC day.
        var signingKey = HMACSHA256.HashData(Encoding.UTF8.GetBytes("NWS4" + privateKey), Encoding.UTF8.GetBytes(isoTimestamp[..8]));
        var signature = Convert.ToHexStringLower(HMACSHA256.HashData(signingKey, Encoding.UTF8.GetBytes(stringToSign)));

        logger.LogTrace("NWS4 canonical request:\n{CanonicalRequest}", canonicalRequest);

        return new ComputeSignatureResult(scheme, publicKey, signedHeaders, signature, timestamp);
    }

    /// <summary>
    /// Query pairs sorted by name, then value, ordinally, as they stand in the URL.
    /// </summary>
    private static string CanonicalizeQuery(string query)
    {
        // Pairs are kept escaped as they stand in the URL. Each is split only at the first '=',
        // and a missing value becomes empty. For example "?b=2&a=x=y&c" gives "a=x=y&b=2&c=", and
        // an empty query gives "".
        var pairs = query.TrimStart('?')
            .Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split('=', 2))
            .Select(p => (Name: p[0], Value: p.Length > 1 ? p[1] : string.Empty))
            .OrderBy(p => p.Name, StringComparer.Ordinal)
            .ThenBy(p => p.Value, StringComparer.Ordinal);

        return string.Join("&", pairs.Select(p => p.Name + "=" + p.Value));
    }
}
