/*
 * Device-settings type for back-office devices that adds no keys of its own; each constructor only
 * forwards its source (empty, read-only settings, raw dictionary or another instance) to
 * DeviceSettings.
 */
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    public sealed class BackOfficeDeviceSettings : DeviceSettings
    {
        public BackOfficeDeviceSettings()
        {
        }

        public BackOfficeDeviceSettings(ReadOnlyDeviceSettings settings) : base(settings)
        {
        }

        public BackOfficeDeviceSettings(IDictionary<string, string> dict) : base(dict)
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        public BackOfficeDeviceSettings(BackOfficeDeviceSettings settings) : base(settings)
        {
        }
    }
}
