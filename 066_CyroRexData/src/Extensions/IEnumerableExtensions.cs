using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Data.Extensions
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Deep clones each item of the sequence; a null item stays null.
        /// </summary>
        public static IEnumerable<T> DeepClone<T>(this IEnumerable<T> source) where T : class, IDeepCloneable<T>
        {
            return source.Select(item => item?.DeepClone());
        }
    }
}
