/*
 * Splits a string into consecutive fixed-size pieces, with a shorter last piece when the length is
 * not a multiple of the size.
 */
using System;

namespace Utilities
{
    internal static class StringChunker
    {
        public static string[] SplitIntoChunks(string value, int chunkSize)
        {

            if (value == null)
            {
                throw new ArgumentNullException(Messages.Strings.Gd());
            }

            if (chunkSize <= 0)
            {
                throw new ArgumentOutOfRangeException(Messages.Strings.oQ());
            }

            // Rounds up; e.g. length 7 and size 3 give 3 chunks of lengths 3, 3 and 1. An empty
            // string gives an empty array.
            var count = (int)Math.Ceiling((decimal)value.Length / chunkSize);
            var chunks = new string[count];

            for (var index = 0; index < count; index++)
            {
                var length = Math.Min(chunkSize, value.Length - index * chunkSize);
                var chunk = value.Substring(index * chunkSize, length);
                chunks[index] = chunk;
            }

            return chunks;
        }
    }
}
