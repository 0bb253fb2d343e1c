/*
 * Gives a read-only metadata wrapper over RawMetaValue entries, whose Value is a nullable string.
 * Constructors build a new read-only MetaData from another raw meta, key-value pairs or a plain
 * string dictionary. Scopes are wrapped as ReadOnlyRawMetaScope. Merge, equality and conversion to
 * plain string dictionaries work on the MetaData underneath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata
{
    public class ReadOnlyRawMeta
        : ReadOnlyMetaBase<RawMetaValue>,
        IReadOnlyRawMeta,
        IEquatable<ReadOnlyRawMeta>,
        ICloneable
    {
        public ReadOnlyRawMeta() : base(new(isReadOnly: true)) { }
        /// <summary>
        /// The interface is read through ToDictionary and then built from that dictionary, not from
        /// an internal Data.
        /// </summary>
        public ReadOnlyRawMeta(IRawMeta meta) : base(new(isReadOnly: true, meta.ToDictionary())) { }
        public ReadOnlyRawMeta(RawMeta meta) : base(new(isReadOnly: true, meta.Data)) { }
        public ReadOnlyRawMeta(ReadOnlyRawMeta meta) : base(new(isReadOnly: true, meta.Data)) { }
        public ReadOnlyRawMeta(IEnumerable<KeyValuePair<string, RawMetaValue>> data) : base(new(isReadOnly: true, data)) { }
        public ReadOnlyRawMeta(IDictionary<string, RawMetaValue> data) : base(new(isReadOnly: true, data)) { }
        /// <summary>
        /// Plain strings are turned into raw values by ToRawMetaData, which here gets isReadOnly
        /// set to true.
        /// </summary>
        public ReadOnlyRawMeta(IDictionary<string, string?> data) : base(data.ToRawMetaData(isReadOnly: true)) { }
        internal ReadOnlyRawMeta(MetaData<RawMetaValue> data) : base(new(isReadOnly: true, data)) { }

        /// <summary>
        /// One instance shared by all callers; it is built with isReadOnly set to true.
        /// </summary>
        public static readonly ReadOnlyRawMeta Empty = new();

        /// <summary>
        /// Projects each stored RawMetaValue to its Value string in the order GetValues returns
        /// them; null strings stay null.
        /// </summary>
        public IEnumerable<string?> GetRawValues() => Data.GetValues().Select(i => i.Value);

        public IEnumerable<IReadOnlyRawMetaScope> GetChildren() => Data.GetChildren().Select(i => new ReadOnlyRawMetaScope(i));
        public IReadOnlyRawMetaScope GetScope(string key) => new ReadOnlyRawMetaScope(Data.GetScope(key));

        public bool Equals(ReadOnlyRawMeta? other) => Equals(this, other);
        /// <summary>
        /// Either argument may be null; the comparison is left to MetaData.Equals on the data
        /// underneath.
        /// </summary>
        public static bool Equals(ReadOnlyRawMeta? first, ReadOnlyRawMeta? second) => MetaData<RawMetaValue>.Equals(first?.Data, second?.Data);

        public void MergeWith(ReadOnlyRawMeta meta) => Data.MergeWith(meta?.Data);
        /// <summary>
        /// Both inputs are required; the result is always a new ReadOnlyRawMeta over the merged
        /// data.
        /// </summary>
        public static ReadOnlyRawMeta Merge(ReadOnlyRawMeta first, ReadOnlyRawMeta second)
        {
            Guard.IsNotNull(first);
            Guard.IsNotNull(second);

            return new(MetaData<RawMetaValue>.MergeData(first.Data, second.Data));
        }
        /// <summary>
        /// Returns null only when MergeData gives no data for the two possibly-null inputs.
        /// </summary>
        public static ReadOnlyRawMeta? MergeOrDefault(ReadOnlyRawMeta? first, ReadOnlyRawMeta? second)
        {
            var data = MetaData<RawMetaValue>.MergeData(first?.Data, second?.Data);
            if (data == null)
                return null;

            return new(data);
        }
        /// <summary>
        /// A null items array is passed on as null, and the result is null whenever MergeData
        /// returns null.
        /// </summary>
        public static ReadOnlyRawMeta? Merge(params ReadOnlyRawMeta[]? items)
        {
            var data = MetaData<RawMetaValue>.MergeData(items?.Cast<IReadOnlyMeta<RawMetaValue>?>());
            if (data == null)
                return null;

            return new(data);
        }

        /// <summary>
        /// Builds a new Dictionary that uses Constants.DefaultMetaKeyComparer and maps each key to
        /// the raw string inside its RawMetaValue.
        /// </summary>
        public Dictionary<string, string?> ToRawDictionary() => Data.ToDictionary(i => i.Key, i => i.Value.Value, Constants.DefaultMetaKeyComparer);
        public RawMeta ToRawMeta() => new(this);

        /// <summary>
        /// Clone goes through the copy constructor, so the copy is backed by a new read-only
        /// MetaData built from this Data.
        /// </summary>
        public ReadOnlyRawMeta Clone() => new(this);
        object ICloneable.Clone() => Clone();

        IReadOnlyMetaScope<RawMetaValue> IReadOnlyMeta<RawMetaValue>.GetScope(string key) => GetScope(key);
        IEnumerable<IReadOnlyMetaScope<RawMetaValue>> IReadOnlyMeta<RawMetaValue>.GetChildren() => GetChildren();
    }
}
