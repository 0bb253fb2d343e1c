/*
 * Device whose settings are typed as cash register settings.
 */
namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Derives from IDevice directly rather than from ISaleDevice, even though its settings type
    /// extends ISaleDeviceSettings.
    /// </summary>
    public interface ICashRegisterDevice : IDevice
    {
        new ICashRegisterDeviceSettings Settings { get; }
    }
}
