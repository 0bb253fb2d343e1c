/*
 * Read-only view of one MetaValue scope. It wraps a MetaDataScope and forwards the indexer, Key,
 * Path and Value to it. Each GetScope or GetChildren call wraps its result in a new
 * ReadOnlyMetaScope, so navigation never exposes the underlying scope type.
 */
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Metadata
{
    internal sealed class ReadOnlyMetaScope
        : IReadOnlyMetaScope
    {
        /// <summary>
        /// No null guard here; callers pass scopes taken from MetaData or MetaDataScope.
        /// </summary>
        internal ReadOnlyMetaScope(MetaDataScope<MetaValue> data) => Data = data;

        private MetaDataScope<MetaValue> Data { get; }

        public MetaValue? this[string key] => Data[key];
        public string? Key => Data.Key;
        public string? Path => Data.Path;
        public MetaValue? Value => Data.Value;

        /// <summary>
        /// A new wrapper is made on each call, so repeated calls give separate objects over
        /// whatever scopes Data returns.
        /// </summary>
        public IReadOnlyMetaScope GetScope(string key) => new ReadOnlyMetaScope(Data.GetScope(key));
        public IEnumerable<IReadOnlyMetaScope> GetChildren() => Data.GetChildren().Select(i => new ReadOnlyMetaScope(i));
        public IDictionary<string, MetaValue> ToDictionary() => Data.ToDictionary();

        /// <summary>
        /// The explicit interface members forward to the public methods, which already return the
        /// read-only interface types.
        /// </summary>
        IReadOnlyMetaScope IReadOnlyMeta.GetScope(string key) => GetScope(key);
        IEnumerable<IReadOnlyMetaScope> IReadOnlyMeta.GetChildren() => GetChildren();

        IReadOnlyMetaScope<MetaValue> IReadOnlyMeta<MetaValue>.GetScope(string key) => GetScope(key);
        IEnumerable<IReadOnlyMetaScope<MetaValue>> IReadOnlyMeta<MetaValue>.GetChildren() => GetChildren();
    }
}
