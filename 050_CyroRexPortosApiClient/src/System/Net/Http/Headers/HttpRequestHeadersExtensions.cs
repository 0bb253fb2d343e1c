/*
 * Sets, reads and clears the Accept-Language request header, keeping at most one value when set
 * through these methods. The class is declared in System.Net.Http.Headers, so code that imports
 * that namespace sees these methods.
 */
using System.Linq;

namespace System.Net.Http.Headers
{
    internal static class HttpRequestHeadersExtensions
    {
        public static void SetAcceptLanguage(this HttpRequestHeaders headers, string language)
        {
            if (string.IsNullOrEmpty(language))
                throw new ArgumentException("Value can not be empty.", nameof(language));

            // Clearing first replaces any earlier values, so the header holds exactly this
            // language.
            UnsetAcceptLanguage(headers);

            headers.AcceptLanguage.Add(new StringWithQualityHeaderValue(language));
        }

        public static string GetAcceptLanguage(this HttpRequestHeaders headers)
        {
            // Returns the first value, or null when the header is empty.
            return headers
                .AcceptLanguage
                .FirstOrDefault()
                ?.Value;
        }

        public static void UnsetAcceptLanguage(this HttpRequestHeaders headers)
        {
            headers.AcceptLanguage.Clear();
        }
    }
}
