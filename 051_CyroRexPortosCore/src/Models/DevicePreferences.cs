/*
 * Stores device preferences as string key-value settings on top of Settings, with equality and
 * hashing that ignore item order through one shared comparer, and cloning through the copy
 * constructor.
 */
using CyroRex.Collections.Comparers;
using CyroRex.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public class DevicePreferences : Settings, IDevicePreferences, IDeepCloneable<DevicePreferences>
    {
        /// <summary>
        /// Compares the key-value items regardless of their order; Equals and GetHashCode both use
        /// it, so the two stay consistent.
        /// </summary>
        internal static readonly CollectionComparer<KeyValuePair<string, string>> ItemsComparer = new CollectionComparer<KeyValuePair<string, string>>(CollectionOrderComparision.Irrespective);

        public DevicePreferences() { }

        /// <summary>
        /// Converts the source to a dictionary first, so any IDevicePreferences implementation can
        /// seed the base settings.
        /// </summary>
        public DevicePreferences(IDevicePreferences preferences)
            : base(preferences.ToDictionary()) { }

        public DevicePreferences(DevicePreferences preferences)
            : base(preferences) { }

        public DevicePreferences(IDictionary<string, string> dict)
            : base(dict) { }

        public override bool Equals(object obj) => Equals(obj as DevicePreferences);

        public bool Equals(IEnumerable<KeyValuePair<string, string>> other) => ItemsComparer.Equals(this, other);

        /// <summary>
        /// Identical references, including two nulls, are equal before any item comparison runs; a
        /// single null is unequal.
        /// </summary>
        public static bool operator ==(DevicePreferences first, DevicePreferences second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            return first.Equals(second);
        }

        public static bool operator !=(DevicePreferences first, DevicePreferences second) => !(first == second);

        public override int GetHashCode()
        {
            // The order-agnostic comparer that Equals uses, so equal preferences in any order hash alike.
            return ItemsComparer.GetHashCode(this);
        }

        #region IDeepCloneable

        public DevicePreferences DeepClone() => new DevicePreferences(this);

        object IDeepCloneable.DeepClone() => DeepClone();

        #endregion // IDeepCloneable
    }
}
