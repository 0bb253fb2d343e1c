using System;
using System.Net.Http.Headers;

namespace WellaLioClient
{
    /// <summary>
    /// Tells whether a response's media type carries an XML document (text/xml, application/xml or a +xml type
    /// such as application/soap+xml).
    /// </summary>
    internal static class MediaTypeChecker
    {
        public static bool IsXmlMediaType(MediaTypeHeaderValue mediaType)
        {
            if (mediaType == null)
                throw new ArgumentNullException(nameof(mediaType));

            string value = mediaType.MediaType ?? string.Empty;
            return string.Equals(value, "text/xml", StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, "application/xml", StringComparison.OrdinalIgnoreCase)
                || value.EndsWith("+xml", StringComparison.OrdinalIgnoreCase);
        }
    }
}
