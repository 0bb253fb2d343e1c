/*
 * A non-generic, read-only list that copies the given collection into its own ArrayList at
 * construction and serves every read from that copy. Each public read takes a lock on one private
 * object, which is also handed out through ICollection.SyncRoot. Every IList member that would
 * change the list throws NotSupportedException.
 */
namespace System.Collections
{
    // This collection holds a copy of an existing collection and prevents any modifications to it.
    [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
    internal class ReadOnlyCollection : IList, IReadOnlyList
    {
        private readonly IList _items;
        /// <summary>
        /// Exposed as SyncRoot, so outside code that locks on it is serialised with this class's
        /// own reads.
        /// </summary>
        private readonly object _syncRoot;

        public ReadOnlyCollection(ICollection items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // Because of the copy, later changes to the source collection are not seen here.
            this._items = new ArrayList(items);
            this._syncRoot = new object();
        }

        public int Count
        {
            get
            {
                lock (_syncRoot)
                {
                    return this._items.Count;
                }
            }
        }

        public object this[int index]
        {
            get
            {
                lock (_syncRoot)
                {
                    // An index outside 0 to Count - 1 makes the ArrayList throw
                    // ArgumentOutOfRangeException.
                    return this._items[index];
                }
            }
        }

        public bool Contains(object value)
        {
            lock (_syncRoot)
            {
                return this._items.Contains(value);
            }
        }

        public void CopyTo(Array array, int index)
        {
            lock (_syncRoot)
            {
                this._items.CopyTo(array, index);
            }
        }

        public IEnumerator GetEnumerator()
        {
            lock (_syncRoot)
            {
                return this._items.GetEnumerator();
            }
        }

        public int IndexOf(object value)
        {
            lock (_syncRoot)
            {
                return this._items.IndexOf(value);
            }
        }

        #region IList Members

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                // The explicit indexer can be read, but any assignment throws.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Reports a fixed size because the copy never grows or shrinks after construction.
        /// </summary>
        bool IList.IsFixedSize
        {
            get
            {
                return true;
            }
        }

        bool IList.IsReadOnly
        {
            get
            {
                return true;
            }
        }

        int IList.Add(object value)
        {
            throw new NotSupportedException();
        }

        void IList.Clear()
        {
            throw new NotSupportedException();
        }

        void IList.Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        #endregion IList Members

        #region ICollection Members

        /// <summary>
        /// Reports true since each public read takes the lock on the shared sync root.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get
            {
                return true;
            }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this._syncRoot;
            }
        }

        #endregion ICollection Members
    }
}
