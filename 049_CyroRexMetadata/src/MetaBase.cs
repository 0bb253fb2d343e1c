/*
 * Adds write access on top of the read-only wrapper. It changes the MetaData instance passed to
 * the constructor, which the base class also reads. The indexer, scope setting, removal and
 * clearing all forward straight to that data.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata
{
    public abstract class MetaBase<TValue> : ReadOnlyMetaBase<TValue> where TValue : struct, IMetaValue
    {
        private protected MetaBase(MetaData<TValue> data) : base(data) { }

        /// <summary>
        /// Hides the read-only base indexer so the same key can also be assigned; reads still come
        /// from Data.
        /// </summary>
        public new TValue? this[string key]
        {
            get => Data[key];
            // The setter takes a nullable type but rejects null, so it can't be used to remove a
            // key; Remove does that.
            [param: DisallowNull]
            set
            {
                Guard.IsNotNull(value, nameof(value));

                Data[key] = value;
            }
        }

        public void SetScope(string key, IReadOnlyMeta<TValue>? value) => Data.SetScope(key, value);
        public void RemoveScope(string key) => Data.RemoveScope(key);
        public bool Remove(string key) => Data.Remove(key);
        public void Clear() => Data.Clear();
    }
}
