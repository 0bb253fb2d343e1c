using System;
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Extensions
{
    /// <summary>
    /// These helpers compare nullable values without unwrapping them first.
    /// </summary>
    public static class NullableExtensions
    {
        /// <summary>
        /// Determines whether <see cref="System.Nullable{T}"/> has value and whether it is equal to specified value.
        /// </summary>
        /// <typeparam name="T">Struct type</typeparam>
        /// <param name="obj">This <see cref="System.Nullable{T}"/> instance.</param>
        /// <param name="value">Value to compare to.</param>
        /// <returns><c>true</c> if object has value, that is equal to <paramref name="value"/>, <c>false</c> otherwise.</returns>
        public static bool HasValue<T>(this T? obj, T value)
                where T : struct
        {
            // A null value is never equal to anything, even when the value passed in is
            // default(T). For example, (int?)null compared with 0 gives false, while (int?)0
            // compared with 0 gives true.
            return obj.HasValue
                && EqualityComparer<T>.Default.Equals(obj.Value, value);
        }
    }
}
