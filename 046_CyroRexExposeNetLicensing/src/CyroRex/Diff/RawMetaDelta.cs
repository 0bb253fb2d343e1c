/*
 * Compares two RawMeta snapshots key by key as strings, building on DynamicObjectDelta. The base
 * class asks GetKeys for each side's keys, TryGetValue for the value under a key, and CreateDelta
 * for a per-key Delta<string>.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using CyroRex.Metadata;

namespace CyroRex.Diff;

public sealed class RawMetaDelta: DynamicObjectDelta<RawMeta, string, string, Delta<string>>
{
    /// <summary>
    /// Keys are matched with ordinal, case-sensitive comparison, and no value comparer is given.
    /// </summary>
    public RawMetaDelta(DeltaState status, DeltaValue<RawMeta> newValue, DeltaValue<RawMeta> originalValue)
        : base(status, newValue, originalValue, StringComparer.Ordinal, null) { }

    protected override IEnumerable<string> GetKeys(DeltaValue<RawMeta> obj, IEqualityComparer<string> keyComparer) {
        return obj.Value?.GetKeys()!;
    }

    protected override Delta<string> CreateDelta(DeltaState state, DeltaValue<string> newValue, DeltaValue<string> originalValue, IEqualityComparer<DeltaValue<string>>? valueEqualityComparer = null) {
        return new Delta<string>(state, newValue, originalValue);
    }

    protected override bool TryGetValue(RawMeta meta, string key, IEqualityComparer<string> keyComparer, [NotNullWhen(true)] out DeltaValue<string>? result) {
        // Only entries that are RawMetaValue count; a missing key or any other entry type reports
        // no value.
        if (meta[key] is RawMetaValue rawMetaValue) {
            result = DeltaValue.Create(rawMetaValue.Value);
            return true;
        }

        result = null;
        return false;
    }

    public static RawMetaDelta Create(DeltaState state, DeltaValue<RawMeta> newValue, DeltaValue<RawMeta> originalValue, IEqualityComparer<RawMeta>? equalityComparer = null) {
        return new RawMetaDelta(state, newValue, originalValue);
    }
}
