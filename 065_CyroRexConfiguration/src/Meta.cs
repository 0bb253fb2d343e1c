/*
 * Provides a mutable metadata object that writes flat keys straight into Data. Equality and
 * hashing defer to the base class. Merging and cloning build new instances rather than changing
 * this one.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Configuration
{
    public class Meta : MetaBase, IEquatable<Meta>, ICloneable
    {
        public Meta() : base()
        {
        }

        public Meta(IMeta meta) : base(meta)
        {
        }

        public Meta(Meta meta) : base(meta)
        {
        }

        public Meta(ReadOnlyMeta meta) : base(meta)
        {
        }

        public Meta(IEnumerable<KeyValuePair<string, MetaValue>> data) : base(data)
        {
        }

        public void SetValue(string key, MetaValue value)
        {
            Data[key] = value;
        }

        public void UnsetValue(string key)
        {
            Data.Remove(key);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object? obj)
        {
            return obj is Meta other && Equals(other);
        }

        public bool Equals(Meta? other)
        {
            return base.Equals(other);
        }

        /// <summary>
        /// Takes a snapshot of this instance, then overwrites it with the argument's entries, so
        /// the argument wins on conflicting keys and neither input is modified.
        /// </summary>
        public Meta MergeWith(Meta meta)
        {
            if (meta is null) throw new ArgumentNullException(nameof(meta));

            Dictionary<string, MetaValue> data = ToDictionary();

            foreach (KeyValuePair<string, MetaValue> pair in meta.ToDictionary())
            {
                data[pair.Key] = pair.Value;
            }

            return new Meta(data);
        }

        /// <summary>
        /// Copies through the copy constructor, so later SetValue calls on the clone leave this
        /// instance unchanged.
        /// </summary>
        public Meta Clone()
        {
            return new Meta(this);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
