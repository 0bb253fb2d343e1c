/*
 * Read-only base shared by the metadata wrappers. It holds one MetaData and forwards every lookup,
 * count, key and value listing, conversion and enumeration to it. Subclasses choose the data and
 * its read-only flag through the protected constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata
{
    public abstract class ReadOnlyMetaBase<TValue>
        : IEnumerable<KeyValuePair<string, TValue>> where TValue : struct, IMetaValue
    {
        /// <summary>
        /// Guard throws on null data, so Data is never null afterwards.
        /// </summary>
        private protected ReadOnlyMetaBase(MetaData<TValue> data)
        {
            Guard.IsNotNull(data);

            Data = data;
        }

        /// <summary>
        /// Internal so sibling types can build a new MetaData from another wrapper's Data, as the
        /// ReadOnlyMeta and ReadOnlyRawMeta constructors do.
        /// </summary>
        internal MetaData<TValue> Data { get; }

        public TValue? this[string key] => Data[key];
        public bool IsReadOnly => Data.IsReadOnly;
        public int Count => Data.Count;

        public bool HasKey(string key) => Data.HasKey(key);
        public bool HasScope(string? prefix) => Data.HasScope(prefix);
        public ICollection<string> GetKeys() => Data.GetKeys();
        public ICollection<TValue> GetValues() => Data.GetValues();
        public IEnumerable<IMetaScope<TValue>> GetChildren() => Data.GetChildren();
        /// <summary>
        /// The hash code comes from Data, so two wrappers over equal data hash the same.
        /// </summary>
        public override int GetHashCode() => Data.GetHashCode();
        public override bool Equals(object obj) => Data.Equals(obj);

        public IDictionary<string, TValue> ToDictionary() => Data.ToDictionary();
        public IReadOnlyDictionary<string, TValue> AsReadOnlyDictionary() => Data.AsReadOnlyDictionary();

        public IEnumerator<KeyValuePair<string, TValue>> GetEnumerator() => Data.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => Data.GetEnumerator();
    }
}
