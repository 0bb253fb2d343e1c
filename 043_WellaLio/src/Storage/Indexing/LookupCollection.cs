using System.Collections;

namespace WellaLio.Storage.Indexing
{
    /// <summary>
    /// A lookup that can be filled after it is made: each key holds the elements added under it,
    /// in the order they were added, and the groups enumerate in the order their keys first came.
    /// </summary>
    internal sealed class LookupCollection<TKey, TElement> : IEnumerable<IGrouping<TKey, TElement>>
    {
        /// <summary>
        /// Every group is in both: the dictionary finds it by key, and the list keeps first-seen
        /// order.
        /// </summary>
        private readonly Dictionary<TKey, Grouping> groups;
        private readonly List<Grouping> order = new List<Grouping>();

        public LookupCollection()
            : this(EqualityComparer<TKey>.Default)
        {
        }

        public LookupCollection(IEqualityComparer<TKey> keyEqualityComparer)
        {
            // A null comparer falls back to the default one.
            groups = new Dictionary<TKey, Grouping>(keyEqualityComparer ?? EqualityComparer<TKey>.Default);
        }

        public LookupCollection(IEnumerable<KeyValuePair<TKey, TElement>> items, IEqualityComparer<TKey> keyEqualityComparer)
            : this(keyEqualityComparer)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items));

            foreach (var item in items)
                Add(item.Key, item.Value);
        }

        /// <summary>
        /// Counts keys, not elements.
        /// </summary>
        public int Count => order.Count;

        /// <summary>
        /// A missing key yields an empty sequence and adds no group. A found group is live, so
        /// later Adds show up in it.
        /// </summary>
        public IEnumerable<TElement> this[TKey key] => groups.TryGetValue(key, out var group) ? group : Enumerable.Empty<TElement>();

        public bool Contains(TKey key) => groups.ContainsKey(key);

        /// <summary>
        /// A null key throws, as in any Dictionary.
        /// </summary>
        public void Add(TKey key, TElement element)
        {
            GetOrAddGroup(key).Elements.Add(element);
        }

        public void Add(TKey key, IEnumerable<TElement> elements)
        {
            if (elements == null)
                throw new ArgumentNullException(nameof(elements));

            // An empty sequence still creates the group, so the key shows up with no elements and
            // Count grows.
            GetOrAddGroup(key).Elements.AddRange(elements);
        }

        public void Add(IGrouping<TKey, TElement> grouping)
        {
            if (grouping == null)
                throw new ArgumentNullException(nameof(grouping));

            // The cast picks the sequence overload. Without it, a TElement of object would bind to
            // the single-element Add.
            Add(grouping.Key, (IEnumerable<TElement>)grouping);
        }

        public IEnumerator<IGrouping<TKey, TElement>> GetEnumerator() => order.Cast<IGrouping<TKey, TElement>>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private Grouping GetOrAddGroup(TKey key)
        {
            if (!groups.TryGetValue(key, out var group))
            {
                group = new Grouping(key);
                groups.Add(key, group);
                order.Add(group);
            }

            return group;
        }

        private sealed class Grouping : IGrouping<TKey, TElement>
        {
            public Grouping(TKey key)
            {
                Key = key;
            }

            public TKey Key { get; }

            public List<TElement> Elements { get; } = new List<TElement>();

            public IEnumerator<TElement> GetEnumerator() => Elements.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
