using System;
using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// Provides a collection of extensions methods for the <see cref="IEnumerable{T}"/> interface.
    /// </summary>
    internal static class IEnumerableExtensions
    {
        /// <summary>
        /// Passes the whole sequence to the transformation once and returns its result, so the
        /// projection sees the sequence as a unit rather than element by element.
        /// </summary>
        public static U ProjectTo<T, U>(this IEnumerable<T> self, Func<IEnumerable<T>, U> transformation)
        {
            // A null self is not checked here; only the transformation is required.
            if (transformation == null)
                throw new ArgumentNullException(nameof(transformation));
            return transformation(self);
        }
    }
}
