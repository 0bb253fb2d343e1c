/*
 * Gives a read-only metadata wrapper over MetaValue entries. Every constructor builds a new
 * MetaData with isReadOnly set to true from its source, then hands it to ReadOnlyMetaBase. Scopes
 * and children are wrapped as ReadOnlyMetaScope. Equality and merging work on the MetaData objects
 * underneath, not on the wrappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata
{
    public class ReadOnlyMeta
        : ReadOnlyMetaBase<MetaValue>,
        IReadOnlyMeta,
        IEquatable<ReadOnlyMeta>,
        ICloneable
    {
        /// <summary>
        /// Each overload builds a fresh read-only MetaData from its source, so the source's own
        /// read-only flag is not carried over.
        /// </summary>
        public ReadOnlyMeta() : base(new(isReadOnly: true)) { }
        public ReadOnlyMeta(IReadOnlyMeta meta) : base(new(isReadOnly: true, meta)) { }
        /// <summary>
        /// Reads the Meta's internal Data directly instead of going through the IReadOnlyMeta
        /// overload.
        /// </summary>
        public ReadOnlyMeta(Meta meta) : base(new(isReadOnly: true, meta.Data)) { }
        public ReadOnlyMeta(ReadOnlyMeta meta) : base(new(isReadOnly: true, meta.Data)) { }
        public ReadOnlyMeta(IEnumerable<KeyValuePair<string, MetaValue>> data) : base(new(isReadOnly: true, data)) { }
        public ReadOnlyMeta(IDictionary<string, MetaValue> data) : base(new(isReadOnly: true, data)) { }
        internal ReadOnlyMeta(MetaData<MetaValue> data) : base(new(isReadOnly: true, data)) { }

        /// <summary>
        /// One instance shared by all callers; it is built with isReadOnly set to true.
        /// </summary>
        public static readonly ReadOnlyMeta Empty = new();

        /// <summary>
        /// Wraps the MetaDataScope that Data returns, so callers only get the read-only scope
        /// interface.
        /// </summary>
        public IReadOnlyMetaScope GetScope(string key) => new ReadOnlyMetaScope(Data.GetScope(key));
        public IEnumerable<IReadOnlyMetaScope> GetChildren() => Data.GetChildren().Select(i => new ReadOnlyMetaScope(i));

        public bool Equals(ReadOnlyMeta? other) => Equals(this, other);
        /// <summary>
        /// Null-conditional access lets either argument be null; MetaData.Equals then decides the
        /// case where one or both sides are null.
        /// </summary>
        public static bool Equals(ReadOnlyMeta? first, ReadOnlyMeta? second) => MetaData<MetaValue>.Equals(first?.Data, second?.Data);

        /// <summary>
        /// A null argument reaches MergeWith as null data rather than being rejected here.
        /// </summary>
        public void MergeWith(ReadOnlyMeta meta) => Data.MergeWith(meta?.Data);
        /// <summary>
        /// Unlike MergeOrDefault, both inputs must be non-null, and the result is always a new
        /// ReadOnlyMeta.
        /// </summary>
        public static ReadOnlyMeta Merge(ReadOnlyMeta first, ReadOnlyMeta second)
        {
            Guard.IsNotNull(first);
            Guard.IsNotNull(second);

            return new(MetaData<MetaValue>.MergeData(first.Data, second.Data));
        }
        /// <summary>
        /// Returns null only when MergeData yields no data for the two possibly-null inputs.
        /// </summary>
        public static ReadOnlyMeta? MergeOrDefault(ReadOnlyMeta? first, ReadOnlyMeta? second)
        {
            var data = MetaData<MetaValue>.MergeData(first?.Data, second?.Data);
            if (data == null)
                return null;

            return new(data);
        }
        /// <summary>
        /// Items are cast to the generic interface because MergeData takes
        /// IReadOnlyMeta&lt;MetaValue&gt; values; a null or empty array gives null when MergeData
        /// returns null.
        /// </summary>
        public static ReadOnlyMeta? Merge(params ReadOnlyMeta?[]? items)
        {
            var data = MetaData<MetaValue>.MergeData(items?.Cast<IReadOnlyMeta<MetaValue>?>());
            if (data == null)
                return null;

            return new(data);
        }

        public Meta ToMeta() => new(this);

        /// <summary>
        /// Clone goes through the ReadOnlyMeta(ReadOnlyMeta) constructor, so the copy is backed by
        /// a new read-only MetaData built from this one's Data.
        /// </summary>
        public ReadOnlyMeta Clone() => new(this);
        object ICloneable.Clone() => Clone();

        /// <summary>
        /// These explicit implementations return the same ReadOnlyMetaScope wrappers through the
        /// generic interface types.
        /// </summary>
        IReadOnlyMetaScope<MetaValue> IReadOnlyMeta<MetaValue>.GetScope(string key) => GetScope(key);
        IEnumerable<IReadOnlyMetaScope<MetaValue>> IReadOnlyMeta<MetaValue>.GetChildren() => GetChildren();

    }
}
