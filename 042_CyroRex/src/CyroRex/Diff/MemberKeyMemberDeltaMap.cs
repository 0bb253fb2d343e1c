using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Diff;

/// <summary>
/// Provides a mapping between an item member and an item member <see cref="Delta"/>.
/// <typeparam name="TKey">The member key type.</typeparam>
/// </summary>
public class MemberKeyMemberDeltaMap<TKey> : Dictionary<TKey, Delta>, IObjectDeltaMemberMapperEntries<TKey>
{
    /// <summary>
    /// The comparer decides key equality. Null falls back to the default comparer for TKey.
    /// </summary>
    internal MemberKeyMemberDeltaMap(IEqualityComparer<TKey>? keyComparer) : base(keyComparer)
    {
        // NOP
    }
        
    /// <summary>
    /// Attempts to found the <see cref="Delta"/> by the member.
    /// </summary>
    /// <param name="key">The member key.</param>
    /// <param name="result">The member delta.</param>
    /// <typeparam name="TDelta">The delta type.</typeparam>
    /// <returns>Member delta if found.</returns>
    public bool TryGetValue<TDelta>(TKey key, [MaybeNullWhen(false)] out TDelta result) where TDelta : Delta
    {
        if (base.TryGetValue(key, out var value))
        {
            // A direct cast, so asking for the wrong delta type throws InvalidCastException
            // instead of returning false.
            result = (TDelta) value;
            return true;
        }

        result = default;
        return false;
    }
}
