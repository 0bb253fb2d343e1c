/*
 * Read-only device settings built on ReadOnlySettings. Create turns any IDeviceSettings into one
 * through its ToDictionary output and rejects null with ArgumentNullException.
 */
using System;
using System.Collections.Generic;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public class ReadOnlyDeviceSettings : ReadOnlySettings, IDeviceSettings, IDeepCloneable<ReadOnlyDeviceSettings>
    {
        public ReadOnlyDeviceSettings()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public ReadOnlyDeviceSettings(ReadOnlyDeviceSettings settings) : base(settings)
        {
        }

        public ReadOnlyDeviceSettings(IDictionary<string, string> dict) : base(dict)
        {
        }

        public static ReadOnlyDeviceSettings Create(IDeviceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            return new ReadOnlyDeviceSettings(settings.ToDictionary());
        }

        /// <summary>
        /// DeepClone exists only as an explicit interface member, so a caller must go through
        /// IDeepCloneable&lt;ReadOnlyDeviceSettings&gt; to reach it.
        /// </summary>
        ReadOnlyDeviceSettings IDeepCloneable<ReadOnlyDeviceSettings>.DeepClone()
        {
            return new ReadOnlyDeviceSettings(this);
        }
    }
}
