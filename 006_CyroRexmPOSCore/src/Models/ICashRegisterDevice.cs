/*
 * A device whose Settings property is typed as cash register settings, hiding the base property.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface ICashRegisterDevice : IDevice
    {
        ICashRegisterDeviceSettings Settings { get; }
    }
}
