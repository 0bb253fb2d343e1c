/*
 * Formats any IFormattable with the invariant culture, so the output never depends on the current
 * locale.
 */
using System;
using System.Globalization;

namespace Protocol;

internal static class FormattingExtensions
{
    public static string ToInvariantString(this IFormattable formattable, string format)
        => formattable.ToString(format, CultureInfo.InvariantCulture);
}
