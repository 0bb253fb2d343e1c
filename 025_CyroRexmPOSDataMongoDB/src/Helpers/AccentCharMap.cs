/*
 * Finds the accented forms of a character below the surrogate range. A table pairing each base
 * character with each character that deburrs to it is built once, on first use, and
 * TryGetAccentChars looks up one character in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Data.MongoDB.Helpers
{
    internal class AccentCharMap
    {
        private static readonly Lazy<IReadOnlyList<KeyValuePair<char, string>>> lazyMap = new Lazy<IReadOnlyList<KeyValuePair<char, string>>>(CreateMap);

        private IReadOnlyList<KeyValuePair<char, string>> Map => lazyMap.Value;

        public bool TryGetAccentChars(string c, out IEnumerable<string> chars)
        {
            if (c == null)
            {
                throw new ArgumentNullException(nameof(c));
            }
            if (c.Length != 1)
            {
                throw new ArgumentException("Value must have length equal to 1.", nameof(c));
            }

            var value = StringHelper.Deburr(c);
            if (value.Length > 0)
            {
                // This scans the whole table, and matches is lazy, so Count and each later
                // enumeration scan it again. Example: "é" deburrs to "e", so chars becomes "e"
                // followed by every table character that deburrs to e.
                var matches = Map.Where(i => i.Key == value[0]).Select(i => i.Value);
                if (matches.Count() > 0)
                {
                    chars = matches.Prepend(value);
                    return true;
                }
            }

            // A lone combining mark deburrs to an empty string and also ends up here.
            chars = null;
            return false;
        }

        internal static IReadOnlyList<KeyValuePair<char, string>> CreateMap()
        {
            var result = new List<KeyValuePair<char, string>>();

            var unicodeChars = Enumerable.Range(0, 0xD800).Select(i => (char)i).Where(c => !char.IsControl(c));
            foreach (var c in unicodeChars)
            {
                var value = c.ToString();
                var deburred = StringHelper.Deburr(value);
                // Skips characters with nothing to strip (the deburred text equals the input) and
                // lone marks (the deburred text is empty). Only the first character of the
                // deburred text becomes the key.
                if (deburred != string.Empty && deburred != value)
                {
                    result.Add(new KeyValuePair<char, string>(deburred[0], value));
                }
            }

            return result;
        }
    }
}
