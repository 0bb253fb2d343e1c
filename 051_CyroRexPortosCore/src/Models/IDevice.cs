/*
 * Read-only description of a device: activity flag, names, description, preferences, assigned
 * roles and settings, plus versioning inherited from IVersionableObject.
 */
using CyroRex.Portos.Core.Interfaces;

namespace CyroRex.Portos.Core.Models
{
    public interface IDevice : IVersionableObject
    {
        bool IsActive { get; }
        string Name { get; }
        string EnvName { get; }
        string Description { get; }
        IDevicePreferences Preferences { get; }
        IRoleNames Roles { get; }
        IDeviceSettings Settings { get; }
    }
}
