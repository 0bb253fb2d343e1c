/*
 * Holds string-keyed MetaValue entries in a dictionary with ordinal key comparison and offers
 * lookup, path-scope queries and equality over them. Keys act as hierarchical paths split by
 * MetaPath.KeyDelimiter: HasScope, GetChildren, GetChildKeys and Segment match keys by prefix to
 * find the next path segment, and GetScope wraps a path in a MetaScope over this object. Each
 * constructor copies its input into a new dictionary, so later changes to the source do not show
 * here. MergeData layers several instances into one dictionary, with later entries winning.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Configuration
{
    public abstract class ReadOnlyMetaBase : IMeta
    {
        protected IDictionary<string, MetaValue> Data { get; }

        internal ReadOnlyMetaBase() => Data = new Dictionary<string, MetaValue>(KeyComparer);

        internal ReadOnlyMetaBase(IMeta meta) : this(GetData(meta)) { }

        internal ReadOnlyMetaBase(IEnumerable<KeyValuePair<string, MetaValue>> data)
            => Data = new Dictionary<string, MetaValue>(data, KeyComparer);

        internal ReadOnlyMetaBase(IDictionary<string, MetaValue> data)
            => Data = new Dictionary<string, MetaValue>(data, KeyComparer);

        internal ReadOnlyMetaBase(ReadOnlyMetaBase meta)
        {
            if (meta == null) throw new ArgumentNullException(nameof(meta));
            // The explicit null check is needed because meta.Data is read directly.
            Data = new Dictionary<string, MetaValue>(meta.Data, KeyComparer);
        }

        public virtual MetaValue? this[string key]
        {
            get
            {
                if (key == null) throw new ArgumentNullException(nameof(key));
                // A missing key yields null rather than throwing, while a null key is rejected
                // before the dictionary lookup.
                return Data.TryGetValue(key, out var value) ? value : default(MetaValue?);
            }
        }

        public int Count => Data.Count;

        public bool HasKey(string key) => Data.ContainsKey(key);

        public bool HasScope(string prefix)
            => Data.Keys.Any(i => KeyComparer.Equals(i, prefix) || i.StartsWith(prefix + MetaPath.KeyDelimiter, StringComparison.Ordinal));

        public ICollection<string> GetKeys() => Data.Keys;
        public ICollection<MetaValue> GetValues() => Data.Values;

        public IMetaScope GetScope(string key) => new MetaScope(this, key);

        public IEnumerable<IMetaScope> GetChildren() => GetChildren(default);

        internal IEnumerable<IMetaScope> GetChildren(string path)
            => GetChildKeys(path).Distinct().Select(key => GetScope(path == null ? key : MetaPath.Combine(path, key)));

        private IEnumerable<string> GetChildKeys(string parentPath)
        {
            // An empty prefix matches every key, which yields the top-level segments.
            string prefix = parentPath == null ? string.Empty : parentPath + MetaPath.KeyDelimiter;

            return Data
                .Where(kv => kv.Key.StartsWith(prefix, StringComparison.Ordinal))
                .Select(kv => Segment(kv.Key, prefix.Length));
        }

        private static string Segment(string key, int prefixLength)
        {
            int index = key.IndexOf(MetaPath.KeyDelimiter, prefixLength, StringComparison.Ordinal);
            // Takes the text from the end of the prefix up to the next delimiter, or to the end of
            // the key when no delimiter follows.
            return index < 0 ? key.Substring(prefixLength) : key.Substring(prefixLength, index - prefixLength);
        }


        public override int GetHashCode() => ItemsComparer.GetHashCode(Data);
        public override bool Equals(object obj) => obj is ReadOnlyMetaBase meta && this.Equals(meta);

        protected bool Equals(ReadOnlyMetaBase meta) => ItemsComparer.Equals(Data, meta?.Data);

        protected static bool Equals(ReadOnlyMetaBase first, ReadOnlyMetaBase second)
        {
            // This also returns true when both arguments are null.
            if (ReferenceEquals(first, second)) return true;
            if (first == null || second == null) return false;
            return ItemsComparer.Equals(first.Data, second.Data);
        }

        public virtual Meta ToMeta() => new Meta(Data);

        private protected static IDictionary<string, MetaValue> MergeData(params ReadOnlyMetaBase[] list)
        {
            if (list == null) throw new ArgumentNullException(nameof(list));
            // An empty list also returns null, since All is true when there are no elements.
            if (list.All(i => i == null)) return null;

            var results = new Dictionary<string, MetaValue>();

            foreach (var item in list)
            {
                if (item == null)
                    continue;

                foreach (var entry in item.ToDictionary())
                {
                    // Indexer assignment lets a later item overwrite an earlier item's value for
                    // the same key instead of throwing.
                    results[entry.Key] = entry.Value;
                }
            }

            return results;
        }

        public Dictionary<string, MetaValue> ToDictionary()
            => new Dictionary<string, MetaValue>(Data, MetaBase.KeyComparer);

        static private protected IEnumerable<KeyValuePair<string, MetaValue>> GetData(IMeta meta)
            => meta is ReadOnlyMetaBase rom ? rom.ToDictionary() : meta.GetData();

        public static readonly System.StringComparer KeyComparer = StringComparer.Ordinal;

        private static readonly MetaDataComparer ItemsComparer = MetaDataComparer.Instance;
    }
}
