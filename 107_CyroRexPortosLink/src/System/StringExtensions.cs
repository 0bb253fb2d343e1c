/*
 * Two string helpers placed in the System namespace so they are in scope wherever System is
 * imported.
 */
using System;
using System.Diagnostics;

namespace System
{
    public static class StringExtensions
    {
        public static string RemoveApostrophes(this string value)
        {
            // The assert only runs in debug builds.
            Debug.Assert(value != null);
            return value.Replace("`", string.Empty).Replace("'", string.Empty);
        }

        /// <summary>
        /// Returns the whole string when charsCount is at least its length. Otherwise it returns
        /// the tail, e.g. "12345" with 3 gives "345".
        /// </summary>
        public static string LastNChars(this string value, int charsCount)
        {
            if (charsCount < value.Length)
            {
                var span = value.AsSpan();
                var startIndex = span.Length - charsCount;
                return span[startIndex..].ToString();
            }
            else
            {
                return value;
            }
        }
    }
}
