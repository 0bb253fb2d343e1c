/*
 * Read-only view of one RawMetaValue scope. It forwards the indexer, Key, Path, Value and
 * ToDictionary to the MetaDataScope it wraps. Each child or sub-scope comes back in a new
 * ReadOnlyRawMetaScope.
 */
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Metadata
{
    internal sealed class ReadOnlyRawMetaScope : IReadOnlyRawMetaScope
    {
        /// <summary>
        /// Takes the scope as given with no null check; callers pass scopes taken from MetaData or
        /// MetaDataScope.
        /// </summary>
        internal ReadOnlyRawMetaScope(MetaDataScope<RawMetaValue> data) => Data = data;

        private MetaDataScope<RawMetaValue> Data { get; }

        public RawMetaValue? this[string key] => Data[key];
        public string? Key => Data.Key;
        public string? Path => Data.Path;
        public RawMetaValue? Value => Data.Value;

        /// <summary>
        /// Creates a new wrapper on each call around the scope that Data finds for the key.
        /// </summary>
        public IReadOnlyRawMetaScope GetScope(string key) => new ReadOnlyRawMetaScope(Data.GetScope(key));
        public IEnumerable<IReadOnlyRawMetaScope> GetChildren() => Data.GetChildren().Select(i => new ReadOnlyRawMetaScope(i));
        public IDictionary<string, RawMetaValue> ToDictionary() => Data.ToDictionary();

        /// <summary>
        /// The explicit generic interface members reuse the public methods and widen their results
        /// to the generic scope types.
        /// </summary>
        IEnumerable<IReadOnlyMetaScope<RawMetaValue>> IReadOnlyMeta<RawMetaValue>.GetChildren() => GetChildren();
        IReadOnlyMetaScope<RawMetaValue> IReadOnlyMeta<RawMetaValue>.GetScope(string key) => GetScope(key);
    }
}
