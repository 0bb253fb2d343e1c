/*
 * A string-to-string preferences map built on Settings. Equality runs through a shared
 * CollectionComparer set to Respective order. Hashing folds the items in enumeration order. Deep
 * copies are made by copying Items into a new Dictionary.
 */
using CyroRex.Collections;
using CyroRex.Collections.Comparers;
using CyroRex.Data;
using CyroRex.mPOS.Core.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.Models
{
    public class DevicePreferences : Settings, IDevicePreferences, IDeepCloneable<DevicePreferences>
    {
        #region Private members

        /// <summary>
        /// A single comparer instance is shared by every equality check on DevicePreferences.
        /// </summary>
        private static readonly CollectionComparer<KeyValuePair<String, String>> preferencesComparer
            = new CollectionComparer<KeyValuePair<string, string>>(CollectionOrderComparision.Respective);

        #endregion Private members

        public DevicePreferences()
        {
        }

        public DevicePreferences(IDevicePreferences preferences)
            : base(preferences.ToDictionary())
        {
        }

        public DevicePreferences(DevicePreferences preferences)
            : this(preferences.Items)
        {
        }

        public DevicePreferences(IDictionary<String, String> dict)
            : base(dict)
        {
        }

        #region Equality implementation

        /// <summary>
        /// A non-DevicePreferences argument reaches the comparer as null.
        /// </summary>
        public override Boolean Equals(Object obj)
            => this.Equals(obj as DevicePreferences);

        public Boolean Equals(IEnumerable<KeyValuePair<String, String>> other)
            => preferencesComparer.Equals(this, other);

        public static Boolean operator == (DevicePreferences item1, DevicePreferences item2)
        {
            if (Object.Equals(item1, item2))
            {
                return true;
            }
            if (Object.Equals(item1, null) || Object.Equals(item2, null))
            {
                return false;
            }
            return item1.Equals(item2);
        }

        public static Boolean operator != (DevicePreferences item1, DevicePreferences item2)
            => !(item1 == item2);

        /// <summary>
        /// Folds each pair FNV-style: multiply first, then XOR. Empty preferences hash to the
        /// offset basis. With two pairs, the hash is ((basis * p) ^ h0) * p ^ h1, so reordering the
        /// same pairs changes the result.
        /// </summary>
        public override Int32 GetHashCode()
        {
            var array = this.ToArray();
            var hash = unchecked((Int32)2166136261);
            for (Int32 i = 0; i < array.Length; i++)
            {
                hash = hash * 16777619 ^ array[i].GetHashCode();
            }
            return hash;
        }

        #endregion Equality implementation

        #region IDeepCloneable implementation

        /// <summary>
        /// A new Dictionary over Items is enough for a deep copy, because keys and values are
        /// immutable strings.
        /// </summary>
        public DevicePreferences DeepClone()
            => new DevicePreferences(new Dictionary<String, String>(this.Items));

        Object IDeepCloneable.DeepClone()
            => this.DeepClone();

        #endregion IDeepCloneable implementation
    }
}
