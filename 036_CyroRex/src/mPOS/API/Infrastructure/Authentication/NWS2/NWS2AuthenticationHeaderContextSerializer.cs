/*
 * Converts an NWS2 header context to and from text of the form "scheme params", where params names
 * Credential, SignedHeaders, Nonce, Timestamp and Signature in that fixed order. Serialize
 * URL-encodes Timestamp and SignedHeaders, then URL-encodes the whole params string again.
 * Deserialize removes the outer encoding first, and removes the inner one only from those two
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace CyroRex.mPOS.API.Infrastructure.Authentication.NWS2
{
    internal static class NWS2AuthenticationHeaderContextSerializer
    {
        private const string AuthStringFormat = "{0} {1}";
        private const string AuthParamStringFormat = "Credential={0},SignedHeaders={1},Nonce={2},Timestamp={3},Signature={4}";

        public static NWS2AuthenticationHeaderContext Deserialize(string content)
        {
            string[] authParams = ParseFormat(AuthStringFormat, content);
            if (authParams.Length != 2)
            {
                throw new FormatException("content");
            }

            string[] authValues = ParseFormat(AuthParamStringFormat, WebUtility.UrlDecode(authParams[1]));
            if (authValues.Length != 5)
            {
                throw new FormatException("content");
            }

            // This is the second decode for the two fields that are encoded twice. A ':' in a
            // timestamp goes out as %3A and then as %253A, and it comes back to ':' after both
            // decodes.
            string timestamp = WebUtility.UrlDecode(authValues[3]);
            string signedHeader = WebUtility.UrlDecode(authValues[1]);

            return new NWS2AuthenticationHeaderContext()
            {
                Scheme = authParams[0],
                Credential = authValues[0],
                SignedHeaders = signedHeader,
                Nonce = authValues[2],
                Timestamp = timestamp,
                Signature = authValues[4]
            };
        }

        public static string Serialize(NWS2AuthenticationHeaderContext data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            // A null field formats as empty text, so Deserialize returns it as an empty string
            // rather than null.
            string timestamp = WebUtility.UrlEncode(data.Timestamp);
            string signedHeader = WebUtility.UrlEncode(data.SignedHeaders);

            string authValue = WebUtility.UrlEncode(string.Format(AuthParamStringFormat,
                data.Credential,
                signedHeader,
                data.Nonce,
                timestamp,
                data.Signature));

            return string.Format(AuthStringFormat, data.Scheme, authValue);
        }

        private static string[] ParseFormat(string template, string str)
        {
            // Each {n} becomes a lazy group, and the pattern is anchored at both ends. With "{0}
            // {1}", the input "NWS2 a b" yields "NWS2" and "a b": the first group stops at the
            // first space and the last group takes the rest.
            Regex regex = new Regex("^" + Regex.Replace(template, @"\{[0-9]+\}", "(.*?)") + "$");
            var match = regex.Match(str);

            var matchList = new List<string>();
            for (int i = 1; i < match.Groups.Count; i++)
            {
                matchList.Add(match.Groups[i].Value);
            }

            return matchList.ToArray();
        }
    }
}
