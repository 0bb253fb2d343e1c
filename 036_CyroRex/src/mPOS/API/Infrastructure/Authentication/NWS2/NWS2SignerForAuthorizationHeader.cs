/*
 * Signs outgoing HTTP requests with an HMAC Authorization header and checks that header on
 * incoming requests. Signing adds a Host header if it is missing, snapshots the request headers
 * and body, and passes them with the current local time to ComputeSignatureInternal; the result is
 * then serialized into the header. Validation parses the header and rebuilds the same inputs from
 * the request, using the header's own signed-header list, timestamp, nonce and credential. It then
 * runs the same routine and compares the signatures. Both directions share
 * ComputeSignatureInternal and ComputeSignature, so any change there alters signer and validator
 * together; canonicalization, key derivation and time formatting are inherited from
 * NWS2SignerBase.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using Microsoft.Extensions.Primitives;

using CyroRex.Common.Extensions;
using CyroRex.mPOS.API.Infrastructure.Extensions;
using CyroRex.Portos.API.Core.Extensions;

namespace CyroRex.mPOS.API.Infrastructure.Authentication.NWS2
{
    public class NWS2SignerForAuthorizationHeader : NWS2SignerBase
    {
        /// <summary>
        /// This method changes the request: it may add Host, and it always replaces Authorization.
        /// Call it after every header that must be signed is set, because the snapshot taken below
        /// fixes SignedHeaders. Only request.Headers is read, so content headers such as
        /// Content-Type are not signed.
        /// </summary>
        public async Task SignRequestAsync(HttpRequestMessage request, string accessKey, string privateKey, string nonce)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // Process default headers.
            // HOST

            if (string.IsNullOrEmpty(request.Headers.Host))
            {
                string hostHeader = request.RequestUri.Host;
                // Only a non-default port is appended: http on port 8080 gives host:8080, while
                // https on port 443 gives the bare host.
                if (!request.RequestUri.IsDefaultPort)
                {
                    hostHeader = hostHeader + ":" + request.RequestUri.Port;
                }

                // Host is added before the header snapshot so that it is among the signed headers,
                // which the validator later reads back from the request.
                request.Headers.Add("Host", hostHeader);
            }

            // Generate authentication header.
            var requestUri = request.RequestUri;
            string httpMethod = request.Method.Method;
            var content = request.Content;
            var headers = request.Headers.ToReadOnlyDictionary();
            // The whole body is buffered for hashing; when there is no content, an empty array is
            // hashed instead.
            byte[] requestBody = content != null ? await content.ReadAsByteArrayAsync() : Array.Empty<byte>();
            // Parse splits the serialized "scheme params" text at the space into Scheme and
            // Parameter.
            AuthenticationHeaderValue authorizationHeader = AuthenticationHeaderValue.Parse(GetAuthenticationHeader(requestUri,
                httpMethod, headers, requestBody, accessKey, privateKey, nonce));
            request.Headers.Authorization = authorizationHeader;
        }

        private string GetAuthenticationHeader(
            Uri requestUri,
            string httpMethod,
            IReadOnlyDictionary<string, string> headers,
            byte[] body,
            string accessKey,
            string privateKey,
            string nonce)
        {
            // The local time at signing is formatted and carried in the header, and the validator
            // signs with that value rather than with its own clock.
            var result = ComputeSignatureInternal(
                requestUri,
                httpMethod,
                headers,
                body,
                accessKey,
                privateKey,
                DateTime.Now,
                nonce);

            return new NWS2AuthenticationHeaderContext()
            {
                Scheme = result.Scheme,
                Credential = result.PublicApiKey,
                Signature = result.Signature,
                SignedHeaders = result.SignedHeaderNames,
                Timestamp = result.Timestamp,
                Nonce = result.Nonce,
            }.ToString();
        }

        /// <summary>
        /// Builds the canonical request from the method, URI, query, signed header names and
        /// values, and a body hash. It then signs that request and packages the signature with the
        /// values the header must carry.
        /// </summary>
        private ComputeSignatureResult ComputeSignatureInternal(
          Uri requestUri,
          string httpMethod,
          IReadOnlyDictionary<string, string> headers,
          byte[] body,
          string accessKey,
          string privateKey,
          DateTime dateTime,
          string nonce)
        {
            if (requestUri == null)
            {
                throw new ArgumentNullException(nameof(requestUri));
            }

            string timestamp = FormatDateTime(dateTime);
            string queryParams = requestUri.Query;
            string signedHeaderNames = CanonicalizeHeaderNames(headers);
            string canonicalizedHeaderValues = CanonicalizeHeaders(headers);
            string canonicalizedQueryParams = CanonicalizeQueryParameters(queryParams);
            string bodyDigest = ComputeBodyHash(body);

            string signature = NWS2SignerForAuthorizationHeader.ComputeSignature(CanonicalizeRequest(
                requestUri,
                httpMethod,
                canonicalizedQueryParams,
                signedHeaderNames,
                canonicalizedHeaderValues,
                bodyDigest),
                accessKey,
                privateKey,
                timestamp,
                nonce
            );

            string scheme = GetSchemeName();
            return new ComputeSignatureResult()
            {
                Scheme = scheme,
                PublicApiKey = accessKey,
                Signature = signature,
                SignedHeaderNames = signedHeaderNames,
                Nonce = nonce,
                Timestamp = timestamp,
            };
        }

        /// <summary>
        /// Text that cannot be parsed yields false instead of an exception; otherwise only the
        /// scheme is checked.
        /// </summary>
        public bool CanValidateSignature(string authHeaderValue)
        {
            var result = AuthenticationHeaderValue.TryParse(authHeaderValue, out var header);

            if (!result)
            {
                return false;
            }

            return this.CanValidateSignature(header);
        }

        public bool CanValidateSignature(AuthenticationHeaderValue header)
        {
            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }

            string scheme = GetSchemeName();

            // The scheme is compared ordinally and case-sensitively.
            return header.Scheme == scheme;
        }

        public Task ValidateSignatureAsync(HttpRequestMessage request, string privateKey)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // AuthenticationHeaderValue.ToString gives "scheme parameter", the shape the
            // serializer's template expects.
            string authHeader = request.Headers.Authorization?.ToString();
            if (string.IsNullOrEmpty(authHeader))
            {
                throw new ArgumentException("No authorization header.", nameof(request));
            }

            var authHeaderContext = NWS2AuthenticationHeaderContext.Parse(authHeader);
            return ValidateSignatureAsync(request, authHeaderContext, privateKey);
        }

        public async Task ValidateSignatureAsync(HttpRequestMessage request, NWS2AuthenticationHeaderContext authHeaderContext, string privateKey)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (authHeaderContext == null)
            {
                throw new ArgumentNullException(nameof(authHeaderContext));
            }

            string scheme = GetSchemeName();
            if (authHeaderContext.Scheme != scheme)
            {
                throw new ArgumentException("Authorization header is not of NWS2 header type.", nameof(request));
            }

            var requestUri = request.RequestUri;
            string httpMethod = request.Method.Method;
            // Only the headers named in SignedHeaders are read, which rebuilds the dictionary the
            // signer used. Headers added after signing are ignored, and a changed value alters the
            // recomputed signature.
            var headerNames = ParseHeaderNames(authHeaderContext.SignedHeaders);
            var signedHeaders = GetHeaders(request.Headers, headerNames).ToReadOnlyDictionary();
            byte[] requestBody = await request.TryReadContentAsByteArrayAsync().ConfigureAwait(false);
            // The sender's timestamp is reused so that the derived key and the string to sign
            // match the ones used at signing.
            var dateTime = ParseDateTime(authHeaderContext.Timestamp);
            string nonce = authHeaderContext.Nonce;

            // Do not display the secret key in the error message!
            var signature = ComputeSignatureInternal(
                requestUri,
                httpMethod,
                signedHeaders,
                requestBody,
                authHeaderContext.Credential,
                privateKey,
                dateTime,
                nonce
            ).Signature;

            // A mismatch surfaces as InvalidOperationException; a match returns normally with no
            // result.
            if (!FixedTimeEquals(signature, authHeaderContext.Signature))
            {
                throw new System.InvalidOperationException("Invalid signature.");
            }
        }

        /// <summary>
        /// Returns true only when the lengths and every character match. The loop runs over the
        /// shorter length without stopping early, so its time does not depend on where the first
        /// difference lies. For "ab" against "abc", diff starts at 2^3 = 1, so the result is false.
        /// Two nulls are equal; a single null is not.
        /// </summary>
        private static bool FixedTimeEquals(string left, string right)
        {
            if (left == null || right == null)
            {
                return left == right;
            }

            int diff = left.Length ^ right.Length;
            for (int i = 0; i < left.Length && i < right.Length; i++)
            {
                diff |= left[i] ^ right[i];
            }

            return diff == 0;
        }

        private static string ComputeSignature(string canonicalRequest,
            string accessKey, string secretKey,
            string isoDateTime, string nonce)
        {
            var canonicalRequestHashBytes = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(canonicalRequest));

            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            // The string to sign is "SCHEME-ALGORITHM", access key, timestamp and nonce, each
            // followed by a newline, then the hex digest of the UTF-8 canonical request with no
            // trailing newline. Every field and separator must match the validator's byte for
            // byte.
            stringBuilder.AppendFormat("{0}-{1}\n{2}\n{3}\n{4}\n",
                SCHEME, ALGORITHM, accessKey, isoDateTime, nonce);
            stringBuilder.Append(canonicalRequestHashBytes.ToHexString(true));

            var hmac = System.Security.Cryptography.KeyedHashAlgorithm.Create(HMACSHA256);

            // The key is derived from the secret key together with the timestamp, not from the
            // secret alone.
            hmac.Key = DeriveSigningKey(HMACSHA256, secretKey, isoDateTime);

            return hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(stringBuilder.ToString()))
                .ToHexString(true);
        }
    }
}
