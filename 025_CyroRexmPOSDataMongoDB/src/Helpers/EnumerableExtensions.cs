using System.Collections.Generic;

namespace CyroRex.mPOS.Data.MongoDB.Helpers
{
    /// <summary>
    /// Lazy sequence helpers used when building search patterns.
    /// </summary>
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// Prepends a value to a sequence.
        /// </summary>
        /// <typeparam name="T">The type of values to return.</typeparam>
        /// <param name="values">An <see cref="IEnumerable{T}"/> to add the <paramref name="value"/> to.</param>
        /// <param name="value">The value to prepend.</param>
        /// <returns>A new <see cref="IEnumerable{T}"/> with the <paramref name="value"/>  at the beginning followed by <paramref name="values"/>.</returns>
        public static IEnumerable<T> Prepend<T>(this IEnumerable<T> values, T value)
        {
            // Deferred: nothing runs until enumeration, and values is read afresh on each
            // enumeration.
            yield return value;

            foreach (var item in values)
            {
                yield return item;
            }
        }
    }
}
