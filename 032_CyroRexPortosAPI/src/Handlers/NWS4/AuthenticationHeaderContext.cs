using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http.Headers;

namespace CyroRex.Portos.API.Core.Authentication.NWS4
{
    /// <summary>
    /// The parts of an NWS4 Authorization header:
    /// <c>NWS4-HMAC-SHA256 Credential=client-id,SignedHeaders=host;x-nd-content-sha256,Timestamp=20190101T120000Z,Signature=hex</c>.
    /// </summary>
    public sealed class AuthenticationHeaderContext
    {
        public const string TimestampFormat = "yyyyMMdd'T'HHmmss'Z'";

        public string Scheme { get; private set; }

        public string Credential { get; private set; }

        public string SignedHeaders { get; private set; }

        public string Timestamp { get; private set; }

        public string Signature { get; private set; }

        /// <summary>
        /// Both styles make the result DateTimeKind.Utc. Text that does not match TimestampFormat
        /// exactly throws FormatException.
        /// </summary>
        public DateTime GetUtcDateTime() =>
            DateTime.ParseExact(Timestamp, TimestampFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);

        /// <summary>
        /// Throws <see cref="FormatException"/> when a part is missing.
        /// </summary>
        public static AuthenticationHeaderContext Parse(string authHeader)
        {
            var header = AuthenticationHeaderValue.Parse(authHeader);
            var values = new Dictionary<string, string>(StringComparer.Ordinal);
            foreach (var part in (header.Parameter ?? string.Empty).Split(','))
            {
                // Splits at the first '=' only, so a value may itself contain '='. Parts without
                // '=' are dropped, and a repeated key keeps its last value.
                var pair = part.Split('=', 2);
                if (pair.Length == 2) values[pair[0].Trim()] = pair[1].Trim();
            }

            // Keys match case-sensitively, so "credential=" counts as missing. An empty value
            // counts as missing too.
            string Value(string name) => values.TryGetValue(name, out var value) && value.Length > 0 ? value : throw new FormatException($"NWS4 authorization header has no {name}.");

            return new AuthenticationHeaderContext
            {
                Scheme = header.Scheme,
                Credential = Value("Credential"),
                SignedHeaders = Value("SignedHeaders"),
                Timestamp = Value("Timestamp"),
                Signature = Value("Signature"),
            };
        }

        /// <summary>
        /// Rebuilt in a fixed order without spaces, so it can differ from the header text that was
        /// parsed.
        /// </summary>
        public override string ToString() => $"{Scheme} Credential={Credential},SignedHeaders={SignedHeaders},Timestamp={Timestamp},Signature={Signature}";
    }
}
