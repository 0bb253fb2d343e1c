using System.Collections.Generic;
using System.Linq;

namespace WellaLio.Storage.Indexing.Extensions
{
    internal static class GroupingExtensions
    {
        /// <summary>
        /// Groups the elements under this key.
        /// </summary>
        public static IGrouping<TKey, TElement> ToGrouping<TKey, TElement>(this TKey key, IEnumerable<TElement> elements)
            => new Chunk<TKey, TElement>(key, elements);
    }
}
