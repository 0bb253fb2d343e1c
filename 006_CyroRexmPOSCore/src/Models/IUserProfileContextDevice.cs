/*
 * Device details as seen from a user profile, with preferences and settings held as read-only
 * types instead of the IDevice interfaces.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IUserProfileContextDevice
    {
        string Name { get; }
        string EnvName { get; }
        string Description { get;  }
        ReadOnlyDevicePreferences Preferences { get; }
        ReadOnlyDeviceSettings Settings { get; }
    }
}
