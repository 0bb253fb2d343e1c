/*
 * Read-only device preferences built on ReadOnlySettings. Create snapshots any IDevicePreferences
 * through its ToDictionary output, and both DeepClone forms go through the copy constructor.
 */
using System;
using System.Collections.Generic;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public class ReadOnlyDevicePreferences : ReadOnlySettings, IDevicePreferences, IDeepCloneable<ReadOnlyDevicePreferences>
    {
        public ReadOnlyDevicePreferences()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public ReadOnlyDevicePreferences(ReadOnlyDevicePreferences settings) : base(settings)
        {
        }

        public ReadOnlyDevicePreferences(IDictionary<string, string> dict) : base(dict)
        {
        }

        public static ReadOnlyDevicePreferences Create(IDevicePreferences preferences)
        {
            // A null argument is rejected rather than mapped to empty preferences.
            if (preferences == null)
                throw new ArgumentNullException(nameof(preferences));

            return new ReadOnlyDevicePreferences(preferences.ToDictionary());
        }

        public ReadOnlyDevicePreferences DeepClone()
        {
            return new ReadOnlyDevicePreferences(this);
        }

        /// <summary>
        /// This explicit interface version repeats the public DeepClone, so both return a fresh
        /// instance from the copy constructor.
        /// </summary>
        ReadOnlyDevicePreferences IDeepCloneable<ReadOnlyDevicePreferences>.DeepClone()
        {
            return new ReadOnlyDevicePreferences(this);
        }
    }
}
