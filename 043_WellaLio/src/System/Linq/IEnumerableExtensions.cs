using System;
using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// Provides a set of extension methods for <see cref="IEnumerable{T}"/> class.
    /// </summary>
    static class IEnumerableExtensions
    {
        /// <summary>
        /// Concatenates the members of a sequence, using the specified separator between each member.
        /// </summary>
        /// <param name="self">
        /// The instance to work with.
        /// </param>
        /// <param name="separator">
        /// The separator to use between each member.
        /// </param>
        /// <returns>
        /// A string that consists of the members of self separated by the separator string.-or-Empty is the value of separator is null and the members of self have no values.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// <i>self</i> is null.
        /// </exception>
        /// <remarks>
        /// This method differs with standard string.Join method by parameter <i>separator</i> which is always in first position.
        /// </remarks>
        public static String Join(this IEnumerable<string> self, string separator)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            // The sequence is enumerated exactly once, here. A null separator makes String.Join
            // use an empty string.
            var array = self.ToArray();
            return String.Join(separator, array);
        }
    }
}
