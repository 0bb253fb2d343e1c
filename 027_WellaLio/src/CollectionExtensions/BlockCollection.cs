using System;
using System.Collections.Generic;
using System.Linq;

namespace CollectionExtensions
{
    internal sealed class BlockCollection : IReadOnlyCollection<StorageEntry>
    {
        /// <summary>
        /// Reverses the order so the highest address sorts first.
        /// </summary>
        private sealed class DescendingComparer : IComparer<uint>
        {
            public static readonly DescendingComparer Instance = new DescendingComparer();

            public int Compare(uint x, uint y)
            {
                return -x.CompareTo(y);
            }
        }
        
        private readonly SortedList<uint, StorageEntry> entries;

        public BlockCollection() : this(Array.Empty<StorageEntry>())
        {
        }

        /// <summary>
        /// Initial rows go through AddNew, so repeated addresses keep only the first.
        /// </summary>
        public BlockCollection(IEnumerable<StorageEntry> tops)
        {
            if (tops == null)
            {
                throw new ArgumentNullException(Messages.Strings.df());
            }

            entries = new SortedList<uint, StorageEntry>(DescendingComparer.Instance);
            AddNew(tops);
        }

        public int Count
        {
            get
            {
                lock (entries)
                {
                    return entries.Count;
                }
            }
        }

        /// <summary>
        /// This is the entry with the highest address, or null when the collection is empty.
        /// </summary>
        public StorageEntry Newest
        {
            get
            {
                lock (entries)
                {
                    var keyValuePair = entries.FirstOrDefault();
                    return keyValuePair.Value;
                }
            }
        }
        
        /// <summary>
        /// Returns only the rows actually added, in input order. A row whose address is already
        /// present, even from earlier in the same batch, is skipped. Holding the lock across the
        /// batch keeps other threads from seeing it half added.
        /// </summary>
        public IReadOnlyList<StorageEntry> AddNew(IEnumerable<StorageEntry> rows)
        {
            if (rows == null)
            {
                throw new ArgumentNullException(Messages.Strings.df());
            }

            List<StorageEntry> list = new List<StorageEntry>();
            lock (entries)
            {
                foreach (StorageEntry row in rows)
                {
                    if (TryAdd(row))
                    {
                        list.Add(row);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// An existing entry at the same address is never replaced.
        /// </summary>
        public bool TryAdd(StorageEntry row)
        {
            if (row == null)
            {
                throw new ArgumentNullException(Messages.Strings.EB());
            }
            lock (entries)
            {
                if (!entries.ContainsKey(row.Address))
                {
                    entries.Add(row.Address, row);
                    return true;
                }
                return false;
            }
        }

        public IEnumerator<StorageEntry> GetEnumerator()
        {
            lock (entries)
            {
                // Enumerates a copy, so adds made during enumeration do not invalidate it.
                return entries.Values.ToList().GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
