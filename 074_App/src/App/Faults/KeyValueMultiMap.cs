namespace App.Faults
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Custom <see cref="string"/> implementation.
    /// </summary>
    internal sealed class KeyValueMultiMap
    {
        #region Static fields

        /// <summary>
        /// Custom regular expression.
        /// </summary>
        private const string RegexPattern = @"(?:^|,\s?)(?:(?<name>[A-Z,0-9,.]+)=(?<val>""(?:[^""]|"""")+""|[^,]+))+";
        #endregion

        #region Fields
        /// <summary>
        /// String collection in dictionary format for provide several functionalities.
        /// </summary>
        private readonly Dictionary<string, List<string>> stringDictionaryCollection;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyValueMultiMap"/> class.
        /// </summary>
        /// <param name="stringDictionary">String dictionary to load into internal <see cref="Dictionary{TKey, TValue}"/> collection.</param>
        public KeyValueMultiMap(string stringDictionary)
        {
            // Null or empty input throws. Non-empty input that yields no matches gives an empty
            // map, which serializes to "".
            if (string.IsNullOrEmpty(stringDictionary))
            {
                throw new ArgumentException(string.Format("The provided {0} could not be null or empty.", nameof(stringDictionary)), nameof(stringDictionary));
            }

            this.stringDictionaryCollection = new Dictionary<string, List<string>>();
            // Each match is one pair. Names are uppercase letters, digits, dots and commas,
            // matched case-sensitively. Values are a double-quoted string (with "" escaping a
            // quote) or text up to the next comma. Pairs are split by a comma and at most one
            // whitespace. "CN=Foo, O=Bar" gives CN→Foo and O→Bar.
            foreach (System.Text.RegularExpressions.Match pair in System.Text.RegularExpressions.Regex.Matches(stringDictionary, RegexPattern))
            {
                if (pair.Groups.Count < 3)
                {
                    throw new InvalidOperationException(string.Format("The provided {0} could not be parsed.", nameof(stringDictionary)));
                }

                // Named groups are numbered after the whole match, so 1 is the name and 2 is the
                // value. Quoted values keep their quotes. A whitespace-only value throws in Add.
                this.Add(pair.Groups[1].Value, pair.Groups[2].Value);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines if a key exists in the <see cref="KeyValueMultiMap"/>.
        /// </summary>
        /// <param name="key">The key to locate in the <see cref="KeyValueMultiMap"/>.</param>
        /// <param name="value">The value to locate for the specified key in the <see cref="KeyValueMultiMap"/>.</param>
        /// <returns><see langword="true"/> if the <see cref="KeyValueMultiMap"/> contains an element with the specified ke and the specified value and <see langword="false"/> otherwise.</returns>
        public bool Contains(string key, string value)
        {
            // Key and value matching is exact and case-sensitive. A missing key gives false, while
            // a null key makes the dictionary throw ArgumentNullException.
            return this.stringDictionaryCollection.TryGetValue(key, out List<string> valueCollection) && valueCollection.Contains(value);
        }

        /// <summary>
        /// Adds new key/value pair into <see cref="KeyValueMultiMap"/>.
        /// </summary>
        /// <param name="key">The key to add.</param>
        /// <param name="value">The value to add.</param>
        private void Add(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException(string.Format("The provided {0} could not be null or empty.", nameof(key)), nameof(key));
            }

            if (string.IsNullOrWhiteSpace(value))
            {
                throw new ArgumentException(string.Format("The provided {0} could not be null or empty.", nameof(value)), nameof(value));
            }

            // Repeated keys append in input order and keep duplicates: "OU=A, OU=B, OU=A" stores
            // A, B, A under OU.
            if (!this.stringDictionaryCollection.ContainsKey(key))
            {
                this.stringDictionaryCollection.Add(key, new List<string>(1));
            }

            this.stringDictionaryCollection[key].Add(value);
        }

        /// <summary>
        /// Converts provided <see cref="string"/> value in a custom string representation collection.
        /// </summary>
        /// <param name="values">The <see cref="string"/> to parse.</param>
        /// <returns>The generated custom <see cref="string"/> representation collection.</returns>
        public static string ToSortedString(string values)
        {
            // Parsing and then serializing sorted gives a comparable canonical form: "O=B, CN=A"
            // becomes "CN=A, O=B".
            return new KeyValueMultiMap(values).Serialize(true);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Serialize(false);
        }

        /// <summary>
        /// Converts provided <see cref="string"/> value in a custom string representation collection.
        /// </summary>
        /// <param name="order">Indicates whether the string dictionary must be ordered.</param>
        /// <returns>The generated custom <see cref="string"/> representation collection.</returns>
        public string Serialize(bool order)
        {
            List<string> collection = new List<string>();

            // Sorting uses the default culture-sensitive comparer for keys, then for the values
            // under each key. Unsorted output follows dictionary enumeration order, which the
            // dictionary does not guarantee.
            foreach (KeyValuePair<string, List<string>> pair in order ? this.stringDictionaryCollection.OrderBy(p => p.Key) : (IEnumerable<KeyValuePair<string, List<string>>>)this.stringDictionaryCollection.ToList())
            {
                foreach (string valueCollection in order ? pair.Value.OrderBy(p => p) : (IEnumerable<string>)pair.Value)
                {
                    collection.Add(pair.Key + "=" + valueCollection);
                }
            }

            // ", " is a separator the parser accepts, so the output can be parsed again.
            return string.Join(", ", collection);
        }
        #endregion
    }
}
