/*
 * Adapts a RawMeta to the IDictionary<string, RawMetaValue> contract, locking the wrapped RawMeta
 * around each operation so calls through this adapter, or any code locking the same RawMeta, run
 * one at a time. Reads, writes and removals forward to the RawMeta's own members. On top of that
 * the adapter adds dictionary rules, such as rejecting duplicate keys in Add and matching both key
 * and value in the pair-based Contains and Remove.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Metadata
{
    internal sealed class RawMetaAsDictionary : IDictionary<string, RawMetaValue>
    {
        /// <summary>
        /// Stored by reference, so changes made through the adapter land directly in this RawMeta,
        /// which is also the lock object.
        /// </summary>
        private readonly RawMeta rawMeta;

        public RawMetaAsDictionary(RawMeta rawMeta)
        {
            this.rawMeta = rawMeta;
        }

        public int Count
        {
            get
            {
                lock (rawMeta)
                    return rawMeta.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Read-only status is taken from the wrapped meta rather than fixed by the
                // adapter.
                lock (rawMeta)
                    return rawMeta.IsReadOnly;
            }
        }

        public ICollection<string> Keys
        {
            get
            {
                lock (rawMeta)
                    return rawMeta.GetKeys();
            }
        }

        public ICollection<RawMetaValue> Values
        {
            get
            {
                lock (rawMeta)
                    return rawMeta.GetValues();
            }
        }

        public RawMetaValue this[string key]
        {
            get
            {
                lock (rawMeta)
                    // exception if key not exists
                    return ((IReadOnlyMeta<RawMetaValue>)rawMeta).Get(key);
            }
            set
            {
                lock (rawMeta)
                    rawMeta[key] = value;
            }
        }

        public bool TryGetValue(string key, out RawMetaValue value)
        {
            lock (rawMeta)
            {
                // The meta's indexer yields null for a missing key instead of throwing, so that
                // case returns false with value set to default.
                var metaValue = rawMeta[key];
                if (metaValue != null)
                {
                    value = metaValue.Value;
                    return true;
                }
                value = default;
                return false;
            }
        }

        public void Add(string key, RawMetaValue value)
        {
            Add(new KeyValuePair<string, RawMetaValue>(key, value));
        }

        public void Add(KeyValuePair<string, RawMetaValue> item)
        {
            lock (rawMeta)
            {
                // Checking and setting inside one lock keeps the duplicate-key rule of
                // Dictionary.Add: an existing key throws ArgumentException and the stored value is
                // left untouched.
                if (rawMeta.HasKey(item.Key))
                    throw new ArgumentException($"An element with the same key already exists.", nameof(item));

                rawMeta[item.Key] = item.Value;
            }
        }

        public bool ContainsKey(string key)
        {
            lock (rawMeta)
                return rawMeta.HasKey(key);
        }

        public bool Contains(KeyValuePair<string, RawMetaValue> item)
        {
            lock (rawMeta)
            {
                // using non exception extensions
                return ((IReadOnlyMeta<RawMetaValue>)rawMeta).TryGet(item.Key, out var value) && value == item.Value;
            }
        }

        public bool Remove(string key)
        {
            lock (rawMeta)
                return rawMeta.Remove(key);
        }

        public bool Remove(KeyValuePair<string, RawMetaValue> item)
        {
            lock (rawMeta)
            {
                // using non exception extensions
                if (((IReadOnlyMeta<RawMetaValue>)rawMeta).TryGet(item.Key, out var value) && value == item.Value)
                {
                    rawMeta.Remove(item.Key);
                    return true;
                }
                return false;
            }
        }

        public void CopyTo(KeyValuePair<string, RawMetaValue>[] array, int arrayIndex)
        {
            lock (rawMeta)
            {
                // Copies a snapshot array taken under the lock; Array.CopyTo throws if the target
                // has too little room from arrayIndex on.
                rawMeta.ToArray().CopyTo(array, arrayIndex);
            }
        }

        public void Clear()
        {
            lock (rawMeta)
            {
                rawMeta.Clear();
            }
        }

        public IEnumerator<KeyValuePair<string, RawMetaValue>> GetEnumerator()
        {
            lock (rawMeta)
                return rawMeta.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
