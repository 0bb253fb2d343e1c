using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Diff;

/// <summary>
/// The member deltas of a mapper, by member key.
/// <typeparam name="TKey">The member key type.</typeparam>
/// </summary>
public interface IObjectDeltaMemberMapperEntries<TKey> : IReadOnlyDictionary<TKey, Delta>
{
    bool TryGetValue<TDelta>(TKey key, [MaybeNullWhen(false)] out TDelta result) where TDelta : Delta;
}
