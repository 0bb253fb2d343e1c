using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Read-only view of the DeviceSettings as read-only settings.
    /// </summary>
    public interface IDeviceSettings : IReadOnlySettings
    {
    }
}
