/*
 * Plain data holder for creating a user device: active flag, names, description, read-only roles
 * and preferences.
 */
namespace CyroRex.Portos.Core.Models
{
    internal sealed class CreateUserDevice
    {
        public bool IsActive { get; set; }
        public string EnvName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public ReadOnlyRoleNames Roles { get; set; }
        public ReadOnlyDevicePreferences Preferences { get; set; }
    }
}
