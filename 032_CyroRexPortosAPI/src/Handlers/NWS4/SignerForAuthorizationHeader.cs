using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace CyroRex.Portos.API.Core.Authentication.NWS4
{
    /// <summary>
    /// Checks the NWS4 signature of a request: an HMAC-SHA256, under a key derived from the client secret and the day of
    /// the timestamp, over the scheme, the timestamp, the credential and the hash of the canonical request (method, path,
    /// sorted query, the signed headers and the SHA-256 of the body).
    /// </summary>
    public sealed class SignerForAuthorizationHeader
    {
        public const string Scheme = "NWS4-HMAC-SHA256";

        /// <summary>
        /// The scheme must match exactly, including case.
        /// </summary>
        public bool CanValidateSignature(string authHeaderValue) =>
            AuthenticationHeaderValue.TryParse(authHeaderValue, out var header) && header.Scheme == Scheme;

        /// <summary>
        /// Throws <see cref="InvalidOperationException"/> when the signature does not match.
        /// </summary>
        public async Task ValidateSignatureAsync(HttpRequestMessage request, string clientSecret)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));
            if (string.IsNullOrEmpty(clientSecret)) throw new ArgumentException("Client secret can not be empty.", nameof(clientSecret));

            var context = AuthenticationHeaderContext.Parse(request.Headers.Authorization?.ToString());
            // A request without content is hashed as an empty body.
            var body = request.Content == null ? Array.Empty<byte>() : await request.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var signature = ComputeSignature(request, context, body, clientSecret);

            // FixedTimeEquals takes the same time wherever the bytes differ. The header signature
            // must be lowercase hex, as ComputeSignature produces.
            if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(signature), Encoding.ASCII.GetBytes(context.Signature)))
                throw new InvalidOperationException("NWS4 signature does not match.");
        }

        private static string ComputeSignature(HttpRequestMessage request, AuthenticationHeaderContext context, byte[] body, string clientSecret)
        {
            var signedHeaders = context.SignedHeaders.Split(';', StringSplitOptions.RemoveEmptyEntries);
            // Each line is the lowercased name, a colon, the trimmed value and a newline. A signed
            // header that is absent still signs as an empty value.
            var canonicalHeaders = string.Concat(signedHeaders.Select(name => $"{name.ToLowerInvariant()}:{HeaderValue(request, name).Trim()}\n"));
            // Query pairs are sorted ordinally by name, then by value, and are not decoded:
            // "?b=2&a=1&c" becomes "a=1&b=2&c=".
            var query = string.Join("&", request.RequestUri.Query.TrimStart('?')
                .Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=', 2))
                .Select(pair => (Name: pair[0], Value: pair.Length > 1 ? pair[1] : string.Empty))
                .OrderBy(pair => pair.Name, StringComparer.Ordinal)
                .ThenBy(pair => pair.Value, StringComparer.Ordinal)
                .Select(pair => pair.Name + "=" + pair.Value));

            // canonicalHeaders already ends in a newline, so the extra one leaves a blank line
            // before the signed header list. Clients must build this text byte for byte the same.
            var canonicalRequest = new StringBuilder()
                .Append(request.Method.Method.ToUpperInvariant()).Append('\n')
                .Append(string.IsNullOrEmpty(request.RequestUri.AbsolutePath) ? "/" : request.RequestUri.AbsolutePath).Append('\n')
                .Append(query).Append('\n')
                .Append(canonicalHeaders).Append('\n')
                .Append(context.SignedHeaders.ToLowerInvariant()).Append('\n')
                .Append(Convert.ToHexStringLower(SHA256.HashData(body)))
                .ToString();

            var stringToSign = $"{context.Scheme}\n{context.Timestamp}\n{context.Credential}\n{Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(canonicalRequest)))}";
            // The key depends on the first 8 characters of the timestamp (the yyyyMMdd day), so it
            // changes daily. A shorter timestamp throws ArgumentOutOfRangeException.
            var signingKey = HMACSHA256.HashData(Encoding.UTF8.GetBytes("NWS4" + clientSecret), Encoding.UTF8.GetBytes(context.Timestamp.Substring(0, 8)));
            return Convert.ToHexStringLower(HMACSHA256.HashData(signingKey, Encoding.UTF8.GetBytes(stringToSign)));
        }

        private static string HeaderValue(HttpRequestMessage request, string name)
        {
            // Falls back to the URI authority, which includes a non-default port.
            if (string.Equals(name, "host", StringComparison.OrdinalIgnoreCase))
                return request.Headers.Host ?? request.RequestUri.Authority;
            // Multiple values of one header are joined with commas and no spaces.
            if (request.Headers.TryGetValues(name, out var values) || (request.Content?.Headers.TryGetValues(name, out values) ?? false))
                return string.Join(",", values);
            return string.Empty;
        }
    }
}
