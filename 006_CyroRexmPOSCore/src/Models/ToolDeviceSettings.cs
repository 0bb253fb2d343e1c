/*
 * Settings type for tool devices that adds nothing to DeviceSettings; its constructors pass
 * through to the base, and the last one takes another ToolDeviceSettings.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.Collections.Generic;

    public sealed class ToolDeviceSettings : DeviceSettings
    {
        public ToolDeviceSettings()
            : base()
        {
        }

        public ToolDeviceSettings(IDictionary<string, string> dict)
            : base(dict)
        {
        }
        
        public ToolDeviceSettings(ToolDeviceSettings settings)
            : base(settings)
        {
        }
    }
}
