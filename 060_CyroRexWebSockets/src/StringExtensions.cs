/*
 * Tests whether a string starts with a prefix under the given comparison; on a match it outputs
 * the text after the prefix, and a null text gives false.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.WebSockets;

internal static class StringExtensions
{
    public static bool HasPrefix(this string text, string prefix, StringComparison stringComparison, [NotNullWhen(true)] out string? remaining)
    {
        if (text?.StartsWith(prefix, stringComparison) == true)
        {
            remaining = text[prefix.Length..];
            return true;
        }
        remaining = default;
        return false;
    }
}
