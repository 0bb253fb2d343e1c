/*
 * Pairs a non-null string key with a MetaValue and gives the pair value equality: keys must match
 * exactly by ordinal comparison and values are compared through MetaValue.Equals.
 */
using System;

namespace CyroRex.Configuration
{
    public struct MetaItem : IEquatable<MetaItem>
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MetaItem"/> structure.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The meta value.</param>
        public MetaItem(string key, MetaValue value)
        {
            // A null key is rejected up front; an item built through this constructor always has a
            // non-null key for the hashing and comparison below.
            if (key is null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            Key   = key;
            Value = value;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the key.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public MetaValue Value { get; }

        #endregion
        #region Methods (Object)

        public override int GetHashCode()
        {
            // The ordinal hash of the key matches the ordinal comparison in the static Equals.
            return HashCode.Combine(StringComparer.Ordinal.GetHashCode(Key), Value);
        }

        public override bool Equals(object? obj)
        {
            // Any argument that is not a MetaItem, including null, yields false.
            if (obj is MetaItem other)
            {
                return Equals(other);
            }

            return false;
        }

        #endregion
        #region Methods (IEquatable<MetaItem>)

        public bool Equals(MetaItem other)
        {
            // Both instance overloads end up in the static Equals, so the comparison rule lives in
            // one place.
            return Equals(this, other);
        }

        #endregion
        #region Methods (static)

        public static bool Equals(MetaItem first, MetaItem second)
        {
            // Keys compare case-sensitively, so "a" and "A" differ, and the values are compared
            // only when the keys match.
            return StringComparer.Ordinal.Equals(first.Key, second.Key) && MetaValue.Equals(first.Value, second.Value);
        }

        #endregion
    }
}
