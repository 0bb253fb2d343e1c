using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Diagnostics;

#nullable enable annotations

namespace WellaLio
{
    /// <summary>
    /// An utility class that provides methods for serializing textual representations of one or
    /// more values into their <see cref="T:System.Object"/> or <see cref="T:System.String"/> equivalents.
    /// </summary>
    public static class Mask
    {
        /// <summary>
        /// Returns an instance created from the formatted string representation of value if it's not null or empty,
        /// or otherwise its <paramref name="defaultValue"/>.
        /// </summary>
        /// <param name="value">The string representation of the value.</param>
        /// <param name="valueConverter">A converter that is used to convert the value to type <typeparamref name="T"/>.</param>
        /// <param name="defaultValue">A default value that is used if the <paramref name="value"/> is null or empty.</param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="FormatException"></exception>
        /// <exception cref="OverflowException"></exception>
        public static T? AsNullWhenEmptyOtherwise<T>(string? value, Func<string, T> valueConverter, T? defaultValue = default) where T : class
        {
            // The converter is checked first, so a null converter throws even when value is empty.
            if (valueConverter is null)
                throw new ArgumentNullException(nameof(valueConverter));

            // Only null and "" fall back; whitespace such as " " still goes to the converter.
            if (!string.IsNullOrEmpty(value))
            {
                // Converter exceptions, such as FormatException or OverflowException, propagate
                // unchanged.
                return valueConverter(value);
            }
            return defaultValue;
        }

        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="FormatException"></exception>
        /// <exception cref="OverflowException"></exception>
        [return: NotNull]
        public static T NullOrEmpty<T>(string? value, Func<string, T> valueConverter, [DisallowNull] T defaultValue) where T : class
        {
            if (valueConverter is null)
                throw new ArgumentNullException(nameof(valueConverter));

            // The default is checked up front, so a null default throws even when value is
            // non-empty.
            if (defaultValue is null)
                throw new ArgumentNullException(nameof(defaultValue));

            if (!string.IsNullOrEmpty(value))
            {
                return valueConverter(value);
            }
            return defaultValue;
        }

        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="FormatException"></exception>
        /// <exception cref="OverflowException"></exception>
        public static T? NullOrEmpty<T>(string? value, Func<string, T?> valueConverter, T? defaultValue = default) where T : struct
        {
            if (valueConverter is null)
                throw new ArgumentNullException(nameof(valueConverter));

            if (!string.IsNullOrEmpty(value))
            {
                // A null result from the converter is treated like empty input, so the default is
                // returned.
                var converted = valueConverter(value);
                return converted is null
                    ? defaultValue
                    : converted.Value;
            }
            return defaultValue;
        }

        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="FormatException"></exception>
        /// <exception cref="OverflowException"></exception>
        public static T NullOrEmpty<T>(string? value, Func<string, T?> valueConverter, T defaultValue) where T : struct
        {
            // Same as the overload above but with a non-nullable default, so the result is never
            // null.
            if (valueConverter is null)
                throw new ArgumentNullException(nameof(valueConverter));

            if (!string.IsNullOrEmpty(value))
            {
                var converted = valueConverter(value);
                return converted is null
                    ? defaultValue
                    : converted.Value;
            }
            return defaultValue;
        }

        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public static string NullOrEmpty(string? value, string defaultValue)
        {
            // The default must be non-empty and is checked before value, so an empty default
            // throws even when value is set.
            Guard.IsNotNullOrEmpty(defaultValue, nameof(defaultValue));

            if (string.IsNullOrEmpty(value))
                return defaultValue;
            return value;
        }

        /// <summary>
        /// Turns "" into null; whitespace-only text is returned unchanged.
        /// </summary>
        public static string? AsNullWhenEmpty(string? value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// TElement can't be inferred from the argument, so callers must state both type arguments.
        /// Any() starts an enumeration, which reruns a lazy sequence.
        /// </summary>
        public static T? AsNullWhenEmpty<T, TElement>(T? value) where T : class, IEnumerable<TElement>
        {
            if (value != null && value.Any())
            {
                return value;
            }
            return default;
        }

        /// <summary>
        /// Uses Count, so the collection is not enumerated; zero items yields null.
        /// </summary>
        public static T? AsNullWhenEmpty<T>(this T? value) where T : class, ICollection
        {
            if (value is not null && value.Count > 0)
            {
                return value;
            }
            return default;
        }

        public static string? AsNullWhenEmptyOrWhiteSpace(string? value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                return value;
            }
            return null;
        }

        public static string IfNullOrEmpty(string? value, string mask)
        {
            Guard.IsNotNullOrEmpty(mask, nameof(mask));

            if (!string.IsNullOrEmpty(value))
                return value;
            return mask;
        }

        /// <summary>
        /// The mask itself must contain non-whitespace text, otherwise Guard throws.
        /// </summary>
        public static string IfNullEmptyOrWhiteSpace(string? value, string mask)
        {
            Guard.IsNotNullOrWhiteSpace(mask, nameof(mask));

            if (!string.IsNullOrWhiteSpace(value))
                return value;
            return mask;
        }

        /// <summary>
        /// Returns the first value with non-whitespace text, untrimmed. For example, ("n/a", null,
        /// " ", "abc") gives "abc", and all blank or no values gives "n/a".
        /// </summary>
        public static string AsIfNullEmptyOrWhiteSpace(string mask, params string?[] values)
        {
            Guard.IsNotNullOrWhiteSpace(mask, nameof(mask));

            foreach (string? candidate in values)
            {
                if (!string.IsNullOrWhiteSpace(candidate))
                {
                    return candidate;
                }
            }
            return mask;
        }
    }
}
