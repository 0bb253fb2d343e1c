namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// The common device shape; ICashRegisterDevice and ISaleDevice re-declare Settings with a
    /// narrower type.
    /// </summary>
    public interface IDevice
    {
        bool IsActive { get; }
        string Name { get; }
        string EnvName { get; }
        string Description { get; }
        IDevicePreferences Preferences { get; }
        IDeviceRoles Roles { get;  }
        IDeviceSettings Settings { get; }
    }
}
