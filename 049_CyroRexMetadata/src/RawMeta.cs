/*
 * Wraps a MetaData<RawMetaValue> store, built from other metas, pair sequences or dictionaries,
 * and exposes it through the raw-meta interfaces. Scope and child lookups are wrapped in
 * RawMetaScope, and the explicit interface members route back to those typed methods. Equality and
 * merging delegate to static MetaData helpers on Data. MergeWith changes this instance, while the
 * static Merge variants return a new RawMeta.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Diagnostics;
using CyroRex.Metadata;

namespace CyroRex.Metadata
{
    public class RawMeta : MetaBase<RawMetaValue>, IRawMeta, IEquatable<RawMeta>, ICloneable
    {
        public RawMeta() : base(new MetaData<RawMetaValue>(false))
        {
        }

        public RawMeta(IRawMeta meta) : base(new MetaData<RawMetaValue>(false, meta.ToDictionary()))
        {
        }

        public RawMeta(RawMeta meta) : base(new MetaData<RawMetaValue>(false, meta.Data))
        {
        }

        public RawMeta(ReadOnlyRawMeta meta) : base(new MetaData<RawMetaValue>(false, meta.Data))
        {
        }

        public RawMeta(IEnumerable<KeyValuePair<string, RawMetaValue>> data) : base(new MetaData<RawMetaValue>(false, data))
        {
        }

        public RawMeta(IDictionary<string, RawMetaValue> data) : base(new MetaData<RawMetaValue>(false, data))
        {
        }

        /// <summary>
        /// String values become RawMetaValue entries through the ToRawMetaData extension.
        /// </summary>
        public RawMeta(IDictionary<string, string> data) : base(data.ToRawMetaData(false))
        {
        }

        /// <summary>
        /// Used by the merge methods to wrap the MetaData that MergeData returns.
        /// </summary>
        internal RawMeta(MetaData<RawMetaValue> data) : base(new MetaData<RawMetaValue>(false, data))
        {
        }

        public IEnumerable<string> GetRawValues()
        {
            return Data.GetValues().Select(i => i.Value);
        }

        /// <summary>
        /// Hides the base GetChildren so each child scope comes back wrapped in a RawMetaScope.
        /// </summary>
        public new IEnumerable<IRawMetaScope> GetChildren()
        {
            return Data.GetChildren().Select(i => new RawMetaScope(i));
        }

        public new IRawMetaScope GetScope(string key)
        {
            return new RawMetaScope(Data.GetScope(key));
        }

        /// <summary>
        /// A null serializable passes null on to the base SetScope.
        /// </summary>
        public void SetScope(string key, IRawMetaSerializable? serializable)
            => base.SetScope(key, serializable?.GetMeta());

        /// <returns>true if all values and keys are the same, false otherwise</returns>
        public bool Equals(RawMeta? other)
        {
            return Equals(this, other);
        }

        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns>true if all values and keys are the same, false otherwise</returns>
        public static bool Equals(RawMeta? first, RawMeta? second)
        {
            // Either argument may be null; how null inputs compare is left to MetaData.Equals.
            return MetaData<RawMetaValue>.Equals(first?.Data, second?.Data);
        }

        /// <summary>
        /// NOTE: this RawMeta object irrepairably is changed
        /// </summary>
        /// <param name="meta"></param>
        public void MergeWith(RawMeta? meta)
        {
            Data.MergeWith(meta?.Data);
        }

        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns>throws exception if any value is null</returns>
        public static RawMeta Merge(RawMeta first, RawMeta second)
        {
            // Guard.IsNotNull throws ArgumentNullException naming the parameter, so null never
            // reaches MergeData here.
            Guard.IsNotNull(first, nameof(first));
            Guard.IsNotNull(second, nameof(second));

            return new RawMeta(MetaData<RawMetaValue>.MergeData(first.Data, second.Data));
        }

        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns>null if all values are null</returns>
        public static RawMeta? MergeOrDefault(RawMeta? first, RawMeta? second)
        {
            var data = MetaData<RawMetaValue>.MergeData(first?.Data, second?.Data);

            // A null result from MergeData is passed through as null rather than wrapped.
            return data == null ? null : new RawMeta(data);
        }

        public static RawMeta? Merge(params RawMeta?[] items)
        {
            // Items are cast to the read-only meta interface to fit MergeData's parameter; a null
            // array reaches MergeData as null.
            var data = MetaData<RawMetaValue>.MergeData(items?.Cast<IReadOnlyMeta<RawMetaValue>?>());

            return data == null ? null : new RawMeta(data);
        }

        public Dictionary<string, string> ToRawDictionary()
        {
            // The result uses the library's default key comparer rather than the ordinal string
            // default, so lookups on the returned dictionary follow that comparer.
            return Data.ToDictionary(i => i.Key, i => i.Value.Value, Constants.DefaultMetaKeyComparer);
        }

        public ReadOnlyRawMeta ToReadOnlyRawMeta()
        {
            return new ReadOnlyRawMeta(this);
        }

        public RawMeta Clone()
        {
            // Goes through the RawMeta(RawMeta) constructor, which passes this instance's Data to
            // a new MetaData.
            return new RawMeta(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// The explicit members below forward to the public methods, so every interface view
        /// returns RawMetaScope wrappers.
        /// </summary>
        IReadOnlyRawMetaScope IReadOnlyRawMeta.GetScope(string key)
        {
            return GetScope(key);
        }

        IEnumerable<IReadOnlyRawMetaScope> IReadOnlyRawMeta.GetChildren()
        {
            return GetChildren();
        }

        // IRawMeta is implementing IReadOnlyMeta<RawMetaValue>
        IReadOnlyMetaScope<RawMetaValue> IReadOnlyMeta<RawMetaValue>.GetScope(string key)
        {
            return GetScope(key);
        }

        // IRawMeta is implementing IReadOnlyMeta<RawMetaValue>
        IEnumerable<IReadOnlyMetaScope<RawMetaValue>> IReadOnlyMeta<RawMetaValue>.GetChildren()
        {
            return GetChildren();
        }
    }
}
