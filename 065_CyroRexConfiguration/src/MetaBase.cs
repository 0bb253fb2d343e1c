/*
 * Adds scope-level writes to the read-only base. A scope is every flat key equal to a path or
 * starting with that path plus the delimiter, and keys are compared with the ordinal
 * (case-sensitive) comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Comparers;

namespace CyroRex.Configuration
{
    public abstract class MetaBase : ReadOnlyMetaBase
    {
        public static readonly StringComparer KeyComparer = StringComparer.Ordinal;
        private static readonly CollectionComparer<KeyValuePair<string, MetaValue>> dataComparer =
                new CollectionComparer<KeyValuePair<string, MetaValue>>(CollectionOrderComparision.Irrespective);

        internal MetaBase() : base()
        {
        }

        internal MetaBase(IEnumerable<KeyValuePair<string, MetaValue>> data) : base(data)
        {
        }

        internal MetaBase(IMeta meta) : base(meta)
        {
        }

        internal MetaBase(MetaBase meta) : base(meta)
        {
        }

        /// <summary>
        /// Matches the key itself and the keys below it, as HasScope does. Removing "ab" removes
        /// "ab" and "ab:x", but keeps "abc".
        /// </summary>
        public void RemoveScope(string key)
        {
            // ToArray collects the matching keys first, so removals do not happen while Data.Keys
            // is being enumerated.
            foreach (string itemKey in Data
                .Keys
                .Where(k => KeyComparer.Equals(k, key) || k.StartsWith(key + MetaPath.KeyDelimiter, StringComparison.Ordinal))
                .ToArray())
            {
                Data.Remove(itemKey);
            }
        }

        /// <summary>
        /// A null serializable passes null on, which removes the scope.
        /// </summary>
        public void SetScope(string key, IMetaSerializable? serializable)
        {
            SetScope(key, serializable?.GetMeta());
        }

        /// <summary>
        /// Writes each flattened pair of value under key, so key "db" and pair "host" store
        /// "db:host". Existing keys under the scope that are absent from value stay in place, and a
        /// null value removes the whole scope instead.
        /// </summary>
        public void SetScope(string key, IMeta? value)
        {
            if (value is null)
            {
                RemoveScope(key);
                return;
            }

            foreach (KeyValuePair<string, MetaValue> pair in ReadOnlyMetaBase.GetData(value).ToArray())
            {
                string itemKey = MetaPath.Combine(key, pair.Key);
                Data[itemKey] = pair.Value;
            }
        }
    }
}
