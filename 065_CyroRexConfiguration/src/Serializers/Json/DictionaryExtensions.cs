/*
 * Copies every entry of one dictionary into another.
 */
using System.Collections.Generic;

namespace CyroRex.Configuration.Serializers.Json
{
    internal static class DictionaryExtensions
    {
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> self, IDictionary<TKey, TValue> dict)
        {
            // Add throws on a key that is already present, and entries copied before it stay in
            // place.
            foreach (var item in dict)
                self.Add(item.Key, item.Value);
        }
    }
}
