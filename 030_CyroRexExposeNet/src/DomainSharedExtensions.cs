/*
 * Small shared helpers: nullable-type detection, prefix and postfix handling for strings, in-place
 * random shuffling, and guards that return the argument they checked. The bool-returning
 * RemovePrefix and RemovePostfix overloads call the string-returning ones and report a removal by
 * comparing lengths. The string Shuffle copies the text into a char array and reuses the generic
 * list shuffle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Expose.Net;

public static class DomainSharedTypeExtensions {
    /// <summary>
    /// True for constructed Nullable&lt;T&gt; types such as int?, and false for reference types and
    /// plain value types.
    /// </summary>
    public static bool IsNullable(this Type self) {
        return Nullable.GetUnderlyingType(self) != null;
    }
}

public static class DomainSharedStringExtensions {
    /// <summary>
    /// Returns null only when both inputs are null. A null or empty prefix leaves value as it is;
    /// otherwise prefix, delimiter and value are joined with nulls treated as empty, so (null, "a",
    /// "-") gives "a-".
    /// </summary>
    [return: NotNullIfNotNull("value")]
    [return: NotNullIfNotNull("prefix")]
    public static string? PrefixWith(this string? value, string? prefix, string? delimiter = null) {
        if (value is null && prefix is null) {
            return null;
        }

        var result = value;
        if (!string.IsNullOrEmpty(prefix)) {
            result = prefix + (delimiter ?? string.Empty) + (value ?? string.Empty);
        }

        return result;
    }

    public static string? ToNullIfEmpty(this string? value) {
        return !string.IsNullOrEmpty(value) ? value : null;
    }

    public static bool RemovePostfix(this string self, string postfix, StringComparison comparison, out string result) {
        Guard.IsNotNull(self);

        result = self.RemovePostfix(postfix, comparison);

        // An unchanged length means nothing was removed; an empty postfix always matches but
        // removes nothing, so it reports false.
        return result.Length != self.Length;
    }

    public static string RemovePostfix(
        this string self,
        string postfix,
        StringComparison comparison
    ) {
        Guard.IsNotNull(self);
        Guard.IsNotNull(postfix);

        // The ^ index slices from the end: "report.txt" with ".txt" gives "report".
        return self.EndsWith(postfix, comparison) ? self[..^postfix.Length] : self;
    }

    public static bool RemovePrefix(this string self, string prefix, StringComparison comparison, out string result) {
        Guard.IsNotNull(self);

        result = self.RemovePrefix(prefix, comparison);

        return result.Length != self.Length;
    }

    public static string RemovePrefix(this string self, string prefix, StringComparison comparison) {
        Guard.IsNotNull(self);
        Guard.IsNotNull(prefix);

        return self.StartsWith(prefix, comparison) ? self[prefix.Length..] : self;
    }
}

public static class DomainSharedRandomExtensions {
    /// <summary>
    /// Shuffles a sequence.
    /// </summary>
    public static string Shuffle(this Random self, string text) {
        // Works on a copied char array because strings can't be changed in place.
        var buffer = text.ToArray();
        self.Shuffle(buffer);
        return new string(buffer);
    }

    /// <summary>
    /// Fisher-Yates in place. Next(remaining--) picks an index below the old count, and the element swaps
    /// into the slot that is then fixed. It may swap with itself.
    /// </summary>
    public static void Shuffle<T>(this Random self, IList<T> array) {
        var remaining = array.Count;

        // Lists with zero or one element are left untouched, and the loop stops when one slot
        // remains because that element has nowhere else to go.
        while (remaining > 1) {
            var swapIndex = self.Next(remaining--);
            T value = array[remaining]; array[remaining] = array[swapIndex]; array[swapIndex] = value;
        }
    }
}

public static class GuardEx {
    /// <summary>
    /// Returns the checked value so the call can be used inline in an assignment;
    /// CallerArgumentExpression fills name with the caller's argument text for the exception.
    /// </summary>
    public static T IsNotNull<T>(T value, [CallerArgumentExpression("value")] string name = "")
    where T : class
    {
        CommunityToolkit.Diagnostics.Guard.IsNotNull(value, name);
        return value;
    }

    /// <summary>
    /// IsMatch searches anywhere in input, so a pattern without anchors accepts any input that
    /// merely contains a match; no match throws FormatException.
    /// </summary>
    public static string HasFormat(string input, Regex regex) {
        IsNotNull(input);
        IsNotNull(regex);

        if (!regex.IsMatch(input)) {
            throw new FormatException("Invalid format.");
        }

        return input;
    }
}
