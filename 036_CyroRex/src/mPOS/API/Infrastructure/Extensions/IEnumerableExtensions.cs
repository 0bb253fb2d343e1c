using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace CyroRex.mPOS.API.Infrastructure.Extensions
{
    /// <summary>
    /// Provides extensions for <see cref="IEnumerable{T}"/>.
    /// </summary>
    public static class IEnumerableExtensions
    {
        #region ToReadOnlyDictionary 

        /// <summary>
        /// Converts collection of <see cref="KeyValuePair{TKey,TValue}"/> items to <see cref="IReadOnlyDictionary{TKey,TValue}"/>.
        /// </summary>
        /// <param name="self">The collection of <see cref="KeyValuePair{TKey,TValue}"/> items.</param>
        /// <returns>An <see cref="IReadOnlyDictionary{TKey,TValue}"/> converted from the specified self.</returns>
        public static IReadOnlyDictionary<string, string> ToReadOnlyDictionary(this IEnumerable<KeyValuePair<string, string>> self)
        {
            // ToDictionary throws on duplicate keys, so the input must hold each key once; the
            // match is case-sensitive by default.
            return self
                .ToDictionary(i => i.Key, i => i.Value)
                .ToReadOnlyDictionary();
        }

        /// <summary>
        /// Converts collection of <see cref="KeyValuePair{TKey,TValue}"/> items to <see cref="IReadOnlyDictionary{TKey,TValue}"/>.
        /// </summary>
        /// <param name="self">The collection of <see cref="KeyValuePair{TKey,TValue}"/> items.</param>
        /// <returns>An <see cref="IReadOnlyDictionary{TKey,TValue}"/> converted from the specified self.</returns>
        public static IReadOnlyDictionary<string, string> ToReadOnlyDictionary(this IDictionary<string, string> self)
        {
            // ReadOnlyDictionary wraps the given dictionary, so later changes to it show through;
            // callers wanting a snapshot should pass a copy.
            return new ReadOnlyDictionary<string, string>(self);
        }

        #endregion
    }
}
