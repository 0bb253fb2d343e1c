/*
 * User profile device whose Settings is typed as cash register settings.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface IUserProfileCashRegisterDevice : IUserProfileContextDevice
    {
        new ICashRegisterDeviceSettings Settings { get; }
    }
}
