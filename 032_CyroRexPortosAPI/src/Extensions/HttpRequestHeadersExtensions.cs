/*
 * Reads the first value of the request's "version" header and returns an empty string, never null,
 * when the header is absent.
 */
using System.Linq;
using System.Net.Http.Headers;

namespace CyroRex.Portos.API.Extensions
{
    public static class HttpRequestHeadersExtensions
    {
        public static string GetVersion(this HttpRequestHeaders self)
        {
            var versionHeaderValue = self.TryGetValues("version", out var values)
                ? values.FirstOrDefault()
                : null;

            return versionHeaderValue ?? string.Empty;
        }
    }
}
