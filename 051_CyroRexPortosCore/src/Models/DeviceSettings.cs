/*
 * Mutable device settings store built on Settings. It can be created empty, from a dictionary,
 * from any IDeviceSettings or by copying, and DeepClone goes through the copy constructor.
 * ToolDeviceSettings is a subtype that adds no keys.
 */
using System;
using System.Collections.Generic;
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
    public class DeviceSettings : Settings, IDeviceSettings, IDeepCloneable<DeviceSettings>
    {
        public DeviceSettings()
        {
        }

        public DeviceSettings(IDictionary<string, string> dict) : base(dict)
        {
        }

        /// <summary>
        /// The static helper runs before the base constructor, so a null source throws
        /// ArgumentNullException before it reaches Settings.
        /// </summary>
        public DeviceSettings(IDeviceSettings settings) : base(ToDictionary(settings))
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public DeviceSettings(DeviceSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// Goes through the copy constructor, which C# overload resolution prefers over the
        /// IDeviceSettings overload for a DeviceSettings argument.
        /// </summary>
        public DeviceSettings DeepClone()
        {
            return new DeviceSettings(this);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        private static Dictionary<string, string> ToDictionary(IDeviceSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            return settings.ToDictionary();
        }
    }

    public sealed class ToolDeviceSettings : DeviceSettings
    {
        public ToolDeviceSettings()
        {
        }

        public ToolDeviceSettings(IDictionary<string, string> dict) : base(dict)
        {
        }

        public ToolDeviceSettings(ReadOnlyDeviceSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public ToolDeviceSettings(ToolDeviceSettings settings) : base(settings)
        {
        }
    }
}
