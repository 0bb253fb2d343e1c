/*
 * Extension helpers that keep Accept-Language to a single value: set replaces it, get reads the
 * first entry, and unset clears it.
 */
using System.Linq;

namespace System.Net.Http.Headers
{
    internal static class HttpRequestHeadersExtensions
    {
        public static void SetAcceptLanguage(this HttpRequestHeaders headers, string language)
        {
            if (string.IsNullOrEmpty(language))
            {
                throw new ArgumentException("Value can not be empty.", nameof(language));
            }

            // Clearing first makes the header hold exactly one language instead of adding to
            // earlier ones.
            headers.UnsetAcceptLanguage();
            headers.AcceptLanguage.Add(new StringWithQualityHeaderValue(language));
        }

        public static string GetAcceptLanguage(this HttpRequestHeaders headers)
        {
            // Returns null when there is no Accept-Language entry.
            return headers.AcceptLanguage.FirstOrDefault()?.Value;
        }

        public static void UnsetAcceptLanguage(this HttpRequestHeaders headers)
        {
            headers.AcceptLanguage.Clear();
        }
    }
}
