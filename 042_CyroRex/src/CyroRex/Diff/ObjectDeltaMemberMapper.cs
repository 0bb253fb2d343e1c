/*
 * Builds and caches one delta per member key by comparing that member as read from a new and an
 * original snapshot of the same object. The first For call for a key reads both member values,
 * derives their state, stores the delta in Entries and returns it. Later calls with an equal key
 * return that stored delta unchanged.
 */
using CommunityToolkit.Diagnostics;

namespace CyroRex.Diff;

internal sealed class ObjectDeltaMemberMapper<T, TKey> : IObjectDeltaMemberMapper<T, TKey> where T : class
{
    internal MemberKeyMemberDeltaMap<TKey> Entries { get; }
    private DeltaValue<T>? NewValue { get; }
    private DeltaValue<T>? OriginalValue { get; }

    internal ObjectDeltaMemberMapper(DeltaValue<T>? newValue, DeltaValue<T>? originalValue, IEqualityComparer<TKey>? keyComparer = null)
    {
        NewValue = newValue;
        OriginalValue = originalValue;
        Entries = new MemberKeyMemberDeltaMap<TKey>(keyComparer ?? EqualityComparer<TKey>.Default);
    }
        
    /// <summary>
    ///     Returns a member <see cref="Delta" /> for the specified member.
    /// </summary>
    /// <param name="memberKey">The member key.</param>
    /// <param name="memberValueGetter">The member value auto getter.</param>
    /// <param name="deltaFactory">The delta factory.</param>
    /// <param name="equalityComparer">The member value comparer.</param>
    /// <returns>The member delta.</returns>
    /// <exception cref="ArgumentNullException">
    ///     Thrown when member expression or the value getter are not specified.
    /// </exception>
    public Delta For(TKey memberKey, Func<T, TKey, DeltaValue?> memberValueGetter, DeltaFactoryDelegate? deltaFactory = null, IEqualityComparer<DeltaValue>? equalityComparer = null)
    {
        Guard.IsNotNull(memberKey, nameof(memberKey));
        Guard.IsNotNull(memberValueGetter, nameof(memberValueGetter));
        Guard.IsNotNull(deltaFactory, nameof(deltaFactory));

        // On a cache hit the getter, factory and comparer passed in this call are ignored, so the
        // first registration for a key wins.
        if (Entries.TryGetValue(memberKey, out var result))
            return result;

        equalityComparer ??= DeltaValueEqualityComparer.Instance;

        DeltaValue? newValue = null;
        DeltaValue? originalValue = null;

        // A missing snapshot, or one holding null, leaves that side's member value null, and
        // GetStatus treats a null value as absent.
        var newMaterializedValue = NewValue?.Value;
        var originalMaterializedValue = OriginalValue?.Value;

        if (newMaterializedValue != null)
        {
            newValue = memberValueGetter(newMaterializedValue, memberKey);
        }

        if (originalMaterializedValue != null)
        {
            originalValue = memberValueGetter(originalMaterializedValue, memberKey);
        }

        // E.g. original snapshot null and new member value 5: only newValue is set, so the state
        // is Created.
        var state = GetStatus(newValue, originalValue, equalityComparer);
        result = deltaFactory(state, newValue, originalValue, equalityComparer);
            
        Entries[memberKey] = result;
        return result;
    }

    private DeltaState GetStatus(DeltaValue? newValue, DeltaValue? originalValue, IEqualityComparer<DeltaValue> deltaValueComparer)
    {
        if (newValue != null && originalValue != null)
        {
            // When both sides are present, the comparer alone decides between Updated and
            // Unchanged.
            if (!deltaValueComparer.Equals(newValue, originalValue))
                return DeltaState.Updated;

            return DeltaState.Unchanged;
        }

        if (newValue != null && originalValue == null)
            return DeltaState.Created;

        if (newValue == null && originalValue != null)
            return DeltaState.Deleted;

        // When neither side is present, e.g. both snapshots are null, the state is Unchanged
        // rather than Deleted.
        return DeltaState.Unchanged;
    }

    /// <inheritdoc />
    IObjectDeltaMemberMapperEntries<TKey> IObjectDeltaMemberMapper<T, TKey>.Entries => Entries;
}
