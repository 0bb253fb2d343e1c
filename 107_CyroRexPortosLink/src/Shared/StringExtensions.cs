/*
 * Single-character escaping helpers used by the meta string format. EscapeCharacter prefixes each
 * occurrence with the escape character, and UnescapeCharacter removes that prefix. SplitEscaped
 * and UnescapedIndexOf skip separators escaped in this way. A character counts as escaped only
 * when the single character before it is the escape character.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Shared
{
    public static class StringExtensions
    {
        /// <summary>
        /// A null value returns null.
        /// </summary>
        public static string EscapeCharacter(this string value, char characterToEscape, char escapeCharacter = '\\') =>
            value?.Replace($"{characterToEscape}", $"{escapeCharacter}{characterToEscape}");


        public static string UnescapeCharacter(this string value, char characterToUnescape, char escapeCharacter = '\\') =>
            value.Replace($"{escapeCharacter}{characterToUnescape}", $"{characterToUnescape}");

        /// <summary>
        /// Null or empty input gives an empty list. Escaped separators stay in the parts and are
        /// not unescaped here. Example: "a=1&amp;b\&amp;c=2" split at '&amp;' gives "a=1" and
        /// "b\&amp;c=2". A leading separator gives an empty first part.
        /// </summary>
        public static IReadOnlyList<string> SplitEscaped(this string value, char separator, char escapeCharacter = '\\')
        {
            if (string.IsNullOrEmpty(value))
            {
                return Array.Empty<string>();
            }

            var result = new List<string>();
            var idx = 0;
            var lastSubstringStartIndex = 0;

            while (idx < value.Length)
            {
                var sepIdx = value.IndexOf(separator, idx);

                if (sepIdx == -1)
                {
                    var left = value.Substring(lastSubstringStartIndex);
                    result.Add(left);
                    return result;
                }

                var isEscaped = sepIdx != 0 && value[sepIdx - 1] == escapeCharacter;
                if (!isEscaped)
                {
                    var substrLength = sepIdx - lastSubstringStartIndex;
                    var part = value.Substring(lastSubstringStartIndex, substrLength);
                    result.Add(part);

                    lastSubstringStartIndex = sepIdx + 1;
                }

                idx = sepIdx + 1;
            }

            // Reached when the last separator was escaped, as in "a\&", which is returned whole. A
            // trailing unescaped separator adds no empty last part.
            if (lastSubstringStartIndex < value.Length)
            {
                result.Add(value.Substring(lastSubstringStartIndex));
            }

            return result;
        }


        /// <summary>
        /// Returns -1 when there is no unescaped match or when startIndex is at or past the end.
        /// Example: "a\=b=c" with '=' skips index 2 and returns 4.
        /// </summary>
        public static int UnescapedIndexOf(this string self, char value, int startIndex = 0, char esacpeCharacter = '\\')
        {
            while (startIndex < self.Length)
            {
                var idx = self.IndexOf(value, startIndex);
                if (idx == -1)
                {
                    return idx;
                }
                else if (idx > 0 && self[idx - 1] == esacpeCharacter)
                {
                    startIndex = idx + 1;
                    continue;
                }
                else
                {
                    return idx;
                }
            }
            return -1;
        }
    }
}
