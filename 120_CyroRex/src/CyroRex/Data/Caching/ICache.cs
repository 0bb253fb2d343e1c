using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Data.Caching;

/// <summary>
/// A keyed cache of values.
/// </summary>
public interface ICache<TKey, T>
    where T : class
{
    void Set(TKey key, T value);

    bool TryGet(TKey key, [NotNullWhen(true)] out T? value);

    bool TryRemove(TKey key, [NotNullWhen(true)] out T? value);

    /// <summary>
    /// Removes the values the predicate matches and returns their count.
    /// </summary>
    int RemoveWhere(Func<T, bool> predicate);

    void Clear();
}
