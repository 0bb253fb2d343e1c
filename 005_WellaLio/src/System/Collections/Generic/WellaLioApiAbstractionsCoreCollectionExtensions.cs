/*
 * Adds an add-if-absent helper for collections: the element is added only when Contains, using the
 * given or default comparer, finds no match, and the return value tells whether it was added.
 */
#pragma warning disable IDE0130

// ReSharper disable once CheckNamespace
namespace System.Collections.Generic;

public static class WellaLioApiAbstractionsCoreCollectionExtensions
{
    public static bool TryAdd<T>(this ICollection<T> self, T element, IEqualityComparer<T>? equalityComparer = null)
    {
        equalityComparer ??= EqualityComparer<T>.Default;

        if (!self.Contains(element, equalityComparer))
        {
            self.Add(element);
            return true;
        }

        return false;
    }
}

#pragma warning restore IDE0130
