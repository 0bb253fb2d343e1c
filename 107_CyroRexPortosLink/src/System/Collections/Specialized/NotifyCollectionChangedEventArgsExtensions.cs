using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace System.Collections.Specialized
{
    public static class NotifyCollectionChangedEventArgsExtensions
    {
        /// <summary>
        /// The items a change added, of the given type; false when it added none.
        /// </summary>
        public static bool TryGetNewItems<T>(this NotifyCollectionChangedEventArgs e, [NotNullWhen(true)] out IReadOnlyList<T>? items)
            => TryGetItems(e?.NewItems, out items);

        /// <summary>
        /// The items a change removed or replaced, of the given type; false when it removed none.
        /// </summary>
        public static bool TryGetOldItems<T>(this NotifyCollectionChangedEventArgs e, [NotNullWhen(true)] out IReadOnlyList<T>? items)
            => TryGetItems(e?.OldItems, out items);

        private static bool TryGetItems<T>(IList? list, [NotNullWhen(true)] out IReadOnlyList<T>? items)
        {
            items = list?.OfType<T>().ToList();
            return items is { Count: > 0 };
        }
    }
}
