/*
 * A profile device view whose Settings property is typed as cash register settings, hiding the
 * base property.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IUserProfileCashRegisterDevice : IUserProfileContextDevice
    {
        ICashRegisterDeviceSettings Settings { get; }
    }
}
