/*
 * Reports whether a key-value pair is default, with key and value both null or zero.
 */
using System.Collections.Generic;

namespace System.Linq
{
    internal static class TypeExtensions
    {
        public static bool EqualsDefault<TKey, TValue>(this KeyValuePair<TKey, TValue> self)
            => EqualityComparer<KeyValuePair<TKey, TValue>>.Default.Equals(self, default);
    }
}
