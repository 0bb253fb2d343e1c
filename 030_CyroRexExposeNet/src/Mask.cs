/*
 * Static helpers that turn empty values into null or replace blank strings with a fallback mask.
 * The AsNullWhenEmpty overloads test emptiness differently: strings use IsNullOrEmpty, sequences
 * use Any() and collections use Count.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net;

public static class Mask {
    public static string? AsNullWhenEmpty(string? value) {
        return !string.IsNullOrEmpty(value) ? value : null;
    }

    /// <summary>
    /// TElement can't be inferred from T, so callers give both type arguments; Any() reads the
    /// first element of a lazy sequence.
    /// </summary>
    public static T? AsNullWhenEmpty<T, TElement>(T? value)
    where T : class, IEnumerable<TElement>
    {
        return value is not null && value.Any() ? value : null;
    }

    public static T? AsNullWhenEmpty<T>(this T? value)
    where T : class, ICollection
    {
        return value is not null && value.Count > 0 ? value : null;
    }

    public static string? AsNullWhenEmptyOrWhiteSpace(string? value) {
        return !string.IsNullOrWhiteSpace(value) ? value : null;
    }

    public static string IfNullOrEmpty(string? value, string mask) {
        Guard.IsNotNullOrEmpty(mask);
        return string.IsNullOrEmpty(value) ? mask : value;
    }

    public static string IfNullEmptyOrWhiteSpace(string? value, string mask) {
        Guard.IsNotNullOrWhiteSpace(mask);
        return string.IsNullOrWhiteSpace(value) ? mask : value;
    }

    /// <summary>
    /// Scans left to right and returns the first value with visible text: ("n/a", null, " ", "x")
    /// gives "x", and if no value has visible text the mask is returned.
    /// </summary>
    public static string AsIfNullEmptyOrWhiteSpace(string mask, params string?[] values) {
        Guard.IsNotNullOrWhiteSpace(mask);

        foreach (var value in values) {
            if (string.IsNullOrWhiteSpace(value)) {
                continue;
            }

            return value;
        }

        return mask;
    }
}
