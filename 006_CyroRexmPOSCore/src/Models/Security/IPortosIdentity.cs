/*
 * Extends the standard identity with a user name and the device's name, environment name and
 * description.
 */
namespace CyroRex.mPOS.Core.Models.Security
{
    using System.Security.Principal;

    public interface IPortosIdentity : IIdentity
    {
        string UserName { get; }
        string DeviceName { get; }
        string DeviceEnvironmentName { get; }
        string DeviceDescription { get; }
    }
}
