/*
 * Reads one HTTP response header as a nullable bool or int. Both methods reject null headers, take
 * the first value, then trim and parse it, returning null when the header is absent, blank or
 * unparseable.
 */
using System;
using System.Linq;
using System.Net.Http.Headers;

namespace App.Serialization;

internal static class HttpHeaderExtensions
{
    public static bool? GetBoolHeader(this HttpResponseHeaders headers, string name)
    {
        if (headers == null)
        {
            throw new ArgumentNullException(nameof(headers));
        }

        if (!headers.TryGetValues(name, out var values))
        {
            return null;
        }

        // When the header repeats, only its first value is used and the rest are ignored.
        string value = values.FirstOrDefault();
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        if (bool.TryParse(value.Trim(), out var result))
        {
            return result;
        }

        return null;
    }

    public static int? GetIntHeader(this HttpResponseHeaders headers, string name)
    {
        if (headers == null)
        {
            throw new ArgumentNullException(nameof(headers));
        }

        if (!headers.TryGetValues(name, out var values))
        {
            return null;
        }

        string value = values.FirstOrDefault();
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        // Uses current-culture integer parsing, so " 42 " yields 42 while "4.2" yields null.
        if (int.TryParse(value.Trim(), out var result))
        {
            return result;
        }

        return null;
    }
}
