/*
 * Maps each StringComparison value to the StringComparer with the same culture and case rules, so
 * code that holds a comparison mode can build comparer-based collections or sorts.
 */
using System;

namespace Utilities;

internal static class StringComparisonExtensions
{
    /// <summary>
    /// Any value outside the six handled members throws ArgumentOutOfRangeException.
    /// </summary>
    public static StringComparer ToStringComparer(this StringComparison comparison) =>
        comparison switch
        {
            StringComparison.CurrentCulture => StringComparer.CurrentCulture,
            StringComparison.CurrentCultureIgnoreCase => StringComparer.CurrentCultureIgnoreCase,
            StringComparison.InvariantCulture => StringComparer.InvariantCulture,
            StringComparison.InvariantCultureIgnoreCase => StringComparer.InvariantCultureIgnoreCase,
            StringComparison.Ordinal => StringComparer.Ordinal,
            StringComparison.OrdinalIgnoreCase => StringComparer.OrdinalIgnoreCase,
            _ => throw new ArgumentOutOfRangeException(Messages.Strings.Y()),
        };
}
