using System;
using System.Collections.Generic;

namespace CyroRex.Portos.API.Core.Extensions
{
    /// <summary>
    /// Turns key/value pairs into a dictionary using the default key comparer.
    /// </summary>
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Converts enumeration to dictionary.
        /// </summary>
        /// <typeparam name="TKey">The type of the key.</typeparam>
        /// <typeparam name="TValue">The type of the value.</typeparam>
        /// <param name="self">The self.</param>
        /// <returns></returns>
        public static IDictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> self)
        {
            if (self == null) throw new ArgumentNullException(nameof(self));

            var dictionary = new Dictionary<TKey, TValue>();

            foreach (var pair in self)
            {
                // Add throws on a duplicate key instead of overwriting it. A null key also throws.
                dictionary.Add(pair.Key, pair.Value);
            }

            return dictionary;
        }
    }
}
