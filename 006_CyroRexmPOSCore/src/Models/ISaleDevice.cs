/*
 * A device whose Settings property is typed as sale device settings, hiding the base property.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface ISaleDevice : IDevice
    {
        ISaleDeviceSettings Settings { get; }
    }
}
