/*
 * Cuts a string into consecutive pieces of a fixed length, the last one shorter when the length
 * does not divide evenly.
 */
using System;

namespace Adapters
{
    /// <summary>Represents a string chunking helper.</summary>
    internal static class StringChunker
    {
        /// <summary>Splits a string to chunks.</summary>
        public static string[] SplitIntoChunks(string text, int size)
        {
            if (text == null) throw new ArgumentNullException(nameof(text));
            if (size <= 0) throw new ArgumentOutOfRangeException(nameof(size));

            // The decimal division is rounded up: "abcdefg" with size 3 gives 7/3, so 3 chunks
            // "abc", "def" and "g"; an empty string gives an empty array.
            var count = (int)Math.Ceiling(text.Length / (decimal)size);
            var chunks = new string[count];
            for (int i = 0; i < count; i++)
            {
                var chunk = text.Substring(i * size, Math.Min(size, text.Length - i * size));
                chunks[i] = chunk;
            }

            return chunks;
        }
    }
}
