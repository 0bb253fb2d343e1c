/*
 * Implements a lookup over a flat list of key-value pairs that can grow and shrink after
 * construction. Keys are matched by scanning the list with the supplied comparer. Every member
 * locks the list itself, so adds, removals and queries from different threads never overlap within
 * one call. Queries return lists built under the lock, not live views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Messages;

namespace Commands
{
    internal sealed class GroupLookup<TKey, TElement> : ILookup<TKey, TElement>
    {
        readonly IEqualityComparer<TKey> comparer;

        /// <summary>
        /// Holds one entry per added value, so a key can appear many times and equal pairs are kept
        /// as duplicates.
        /// </summary>
        readonly List<KeyValuePair<TKey, TElement>> items;

        internal GroupLookup() : this(EqualityComparer<TKey>.Default)
        { }

        internal GroupLookup(IEqualityComparer<TKey> comparer)
            : this(Enumerable.Empty<KeyValuePair<TKey, TElement>>(), comparer)
        { }

        internal GroupLookup(IEnumerable<KeyValuePair<TKey, TElement>> items, IEqualityComparer<TKey> comparer)
        {
            this.comparer = comparer ?? throw new ArgumentNullException(Strings.OE());
            // Copies the starting pairs into a list of its own; a null sequence throws from the
            // List constructor.
            this.items = new List<KeyValuePair<TKey, TElement>>(items);
        }

        public IEnumerable<TElement> this[TKey key]
        {
            get
            {
                // The query is materialized while the lock is held, so the caller enumerates a snapshot.
                lock (items)
                {
                    // A key with no values gives an empty list, not an exception.
                    return items.Where(p => comparer.Equals(p.Key, key)).Select(p => p.Value).ToList();
                }
            }
        }

        public int Count
        {
            get
            {
                lock (items)
                {
                    // Counts pairs, not distinct keys: two values under one key count as two.
                    return items.Count;
                }
            }
        }

        public void AddValues(TKey key, IEnumerable<TElement> values)
        {
            // Each value takes the lock separately, so another thread may add or remove pairs
            // between two values of the same call.
            foreach (TElement value in values)
            {
                Add(key, value);
            }
        }

        public void Add(TKey key, TElement value) => Add(new KeyValuePair<TKey, TElement>(key, value));

        public void Add(KeyValuePair<TKey, TElement> pair)
        {
            // Writers and readers all lock the list itself, so reads exclude these writes.
            lock (items)
            {
                items.Add(pair);
            }
        }

        public void AddGroup(IGrouping<TKey, TElement> group)
        {
            if (group == null)
            {
                throw new ArgumentNullException(Strings.Oe());
            }

            AddValues(group.Key, group);
        }

        public void AddGroups(IEnumerable<IGrouping<TKey, TElement>> groups)
        {
            foreach (IGrouping<TKey, TElement> group in groups)
            {
                AddGroup(group);
            }
        }

        public void RemoveWhere(Func<TKey, TElement, bool> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException(Strings.OF());
            }

            lock (items)
            {
                // Removes every pair the predicate accepts in a single locked pass.
                items.RemoveAll(i => predicate(i.Key, i.Value));
            }
        }

        public bool ContainsKey(TKey key)
        {
            lock (items)
            {
                return items.Any(p => comparer.Equals(p.Key, key));
            }
        }

        public bool ContainsValue(TElement value, IEqualityComparer<TElement> valueComparer)
        {
            if (valueComparer == null)
            {
                throw new ArgumentNullException(Strings.Of());
            }

            lock (items)
            {
                // The value argument goes to the comparer first and each stored value second.
                return items.Any(k => valueComparer.Equals(value, k.Value));
            }
        }

        /// <summary>
        /// Groups appear in the order their keys were first added, with values in insertion order,
        /// because GroupBy keeps that order.
        /// </summary>
        public IEnumerator<IGrouping<TKey, TElement>> GetEnumerator()
        {
            lock (items)
            {
                // GroupBy is materialized inside this lock, so the caller enumerates a snapshot.
                return items.GroupBy(k => k.Key, p => p.Value, comparer).ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// ILookup.Contains uses the same key scan as ContainsKey.
        /// </summary>
        bool ILookup<TKey, TElement>.Contains(TKey key) => ContainsKey(key);
    }
}
