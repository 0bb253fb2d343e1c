using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using CyroRex.Collections.Extensions;

namespace CyroRex.Portos.API.Core.Extensions
{
    /// <summary>
    /// Flattens headers into single comma-joined strings keyed without regard to case.
    /// </summary>
    public static class HttpHeadersExtensions
    {
        /// <summary>
        /// Converts the <see cref="HttpHeaders"/> to <see cref="IDictionary"/> instance.
        /// </summary>
        /// <param name="self">The <see cref="HttpHeaders"/>.</param>
        /// <returns></returns>
        public static IDictionary<string, string> ToDictionary(this HttpHeaders self)
        {
            // Header names that differ only by case throw on the duplicate key, because the
            // comparer ignores case.
            return self
                .Select(i => CanonicalizeHttpHeader(i))
                .ToDictionary(i => i.Key, i => i.Value, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Converts the <see cref="HttpHeaders"/> to <see cref="IReadOnlyDictionary{TKey,TValue}"/> instance.
        /// </summary>
        /// <param name="self">The <see cref="HttpHeaders"/>.</param>
        /// <returns></returns>
        public static IReadOnlyDictionary<string, string> ToReadOnlyDictionary(this HttpHeaders self)
        {
            return self.ToDictionary().ToReadOnlyDictionary();
        }

        /// <summary>
        /// Canonicalizes the HTTP header.
        /// </summary>
        /// <param name="httpHeader">The HTTP header.</param>
        /// <returns></returns>
        private static KeyValuePair<string, string> CanonicalizeHttpHeader(KeyValuePair<string, IEnumerable<string>> httpHeader)
        {
            var httpHeaderValue = CanonicalizeHttpHeaderValue(httpHeader.Value);
            return new KeyValuePair<string, string>(httpHeader.Key, httpHeaderValue);
        }

        /// <summary>
        /// Canonicalizes the HTTP header value.
        /// </summary>
        /// <param name="httpHeaderValue">The HTTP header value.</param>
        /// <returns></returns>
        private static string CanonicalizeHttpHeaderValue(IEnumerable<string> httpHeaderValue)
        {
            // Example: values "gzip" and "br" become "gzip,br". An empty value list gives an empty
            // string.
            return string.Join(",", httpHeaderValue);
        }
    }
}
