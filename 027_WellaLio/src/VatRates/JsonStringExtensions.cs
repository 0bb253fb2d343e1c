/*
 * Attempts to parse a string as JSON. Any exception, including one from a null string, becomes
 * false with a null document. On success, the caller owns and must dispose the document.
 */
#nullable enable
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

namespace VatRates
{
    internal static class JsonStringExtensions
    {
        public static bool TryParseJson(this string text, out JsonDocument? jsonDoc)
        {
            try
            {
                jsonDoc = JsonDocument.Parse(text);
                return true;
            }
            catch
            {
                jsonDoc = null;
                return false;
            }
        }
    }
}
