/*
 * Serializes a Meta into a "key=value&key=value" string with backslash escaping, and parses such
 * strings back. Keys and values are escaped so that '&' separates pairs and the first unescaped
 * '=' separates key from value.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.Configuration;

namespace CyroRex.Portos.Link.Shared
{
    public static class MetaStringConverter
    {
        private const char KeyValueSeparator = '=';
        private const char PairsSeparator = '&';
        private const char EscapeCharacter = '\\';


        public static string ToString(Meta meta, IFormatProvider formatProvider = null)
        {
            // Backslash is escaped first, so escapes added later are not doubled. Values do not
            // escape '=' because parsing splits only at the first unescaped '='. Example: key
            // "a=b" and value "x&y" become "a\=b=x\&y".
            var keyValueItems = from pair in meta.ToDictionary()
                                let key = pair.Key.EscapeCharacter(EscapeCharacter).EscapeCharacter(KeyValueSeparator).EscapeCharacter(PairsSeparator)
                                let value = pair.Value.Serialize(formatProvider).EscapeCharacter(EscapeCharacter).EscapeCharacter(PairsSeparator)
                                select $"{key}{KeyValueSeparator}{value}";

            var result = string.Join(PairsSeparator, keyValueItems);
            // An empty Meta gives null rather than an empty string.
            return result == string.Empty ? null : result;
        }

        /// <summary>
        /// Null or whitespace input returns false. Every pair must contain an unescaped '='; one
        /// bad pair makes the whole parse fail with meta set to default.
        /// </summary>
        public static bool TryGetMeta(string value, IFormatProvider formatProvider, [NotNullWhen(true)] out Meta meta)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                meta = default;
                return false;
            }

            meta = new Meta();
            foreach (var currentPair in value?.SplitEscaped(PairsSeparator, EscapeCharacter))
            {
                var keyValueSeparatorIndex = currentPair.UnescapedIndexOf(KeyValueSeparator, 0, EscapeCharacter);
                if (keyValueSeparatorIndex == -1)
                {
                    meta = default;
                    return false;
                }

                // Unescaping runs in the reverse order of escaping, with the backslash last, so
                // the text that ToString escaped comes back as it was.
                var key = currentPair.Substring(0, keyValueSeparatorIndex).UnescapeCharacter(PairsSeparator, EscapeCharacter).UnescapeCharacter(KeyValueSeparator, EscapeCharacter).UnescapeCharacter(EscapeCharacter);
                var serializedValue = currentPair.Substring(keyValueSeparatorIndex + 1, currentPair.Length - (keyValueSeparatorIndex + 1)).UnescapeCharacter(PairsSeparator, EscapeCharacter).UnescapeCharacter(EscapeCharacter);
                var metaValue = MetaValue.Deserialize(serializedValue, formatProvider);

                meta.SetValue(key, metaValue);
            }
            return true;
        }
    }
}
