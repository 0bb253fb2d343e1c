using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace System.Linq;

internal static class EnumerableExtensions
{
    /// <summary>
    /// Reports whether the index falls inside the list instead of throwing for an index past the
    /// end. A negative index is still treated as a caller error and throws.
    /// </summary>
    internal static bool TryGetElementAt<T>(
        this IReadOnlyList<T> self,
        int index,
        [MaybeNullWhen(false)] out T value)
    {
        if (index < 0) throw new ArgumentOutOfRangeException(nameof(index));
        if (index < self.Count)
        {
            value = self[index];
            return true;
        }

        value = default;
        return false;
    }

#if !NET7_0_OR_GREATER
    internal static IReadOnlyDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> self)
        => new ReadOnlyDictionary<TKey, TValue>(self);
#endif
}
