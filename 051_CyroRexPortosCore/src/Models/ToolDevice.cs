/*
 * Wraps a device of the Tool environment in a typed model that holds its own preferences, roles
 * and settings objects. Create converts a generic Device after checking its environment name, and
 * DeepClone copies an existing ToolDevice. Both build a new instance through the parameterless
 * constructor, then take the version from the source. The explicit IDevice members expose the
 * typed fields through their interface types.
 */
namespace CyroRex.Portos.Core.Models
{
    using System;
    using CyroRex.Common.Extensions;
    using CyroRex.Data;
    using CyroRex.Portos.Core.Resources;

    public sealed class ToolDevice
        : DeviceBase, IDevice, IDeepCloneable<ToolDevice>
    {
        private DevicePreferences preferences;

        private ToolDeviceSettings settings;

        public ToolDevice()
            : base()
        { }

        /// <summary>
        /// Create compares against this same literal, so the two must change together.
        /// </summary>
        public override string EnvName { get { return "Tool"; } }

        public DevicePreferences Preferences { get => preferences; set => preferences = value; }

        public ToolDeviceSettings Settings { get => settings; set => settings = value; }

        IDevicePreferences IDevice.Preferences => preferences;

        IRoleNames IDevice.Roles => this.Roles;

        IDeviceSettings IDevice.Settings => settings;

        /// <summary>
        /// Preferences, Roles and Settings may be null, and a null part is kept as null.
        /// </summary>
        public new ToolDevice DeepClone()
        {
            var preferences = Preferences.IfNotNull(p => p.DeepClone());
            var roles = Roles.IfNotNull(r => r.DeepClone());
            // Settings is copied with the ToolDeviceSettings copy constructor, while preferences
            // and roles use their own DeepClone.
            var settings = Settings.IfNotNull(s => new ToolDeviceSettings(s));

            var instance = new ToolDevice()
            {
                IsActive = this.IsActive,
                Name = this.Name,
                Description = this.Description,
                Preferences = preferences,
                Roles = roles,
                Settings = settings,
            };

            instance.SetVersionFrom(this);

            return instance;
        }

        public new static ToolDevice Create(Device device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Only a device whose EnvName is exactly "Tool" is accepted, since the comparison is
            // case-sensitive.
            if (device.EnvName != "Tool")
            {
                throw new ArgumentException(Messages.UnableToCreateDeviceWithGivenEnvirnoment);
            }

            // The source's roles, preferences and settings are each wrapped in new objects through
            // copy constructors, and a null part stays null.
            var roles = device.Roles.IfNotNull((r) => new RoleNames(device.Roles));
            var preferences = device.Preferences.IfNotNull(p => new DevicePreferences(p));
            var settings = device.Settings.IfNotNull(s => new ToolDeviceSettings(s));

            var instance = new ToolDevice()
            {
                IsActive = device.IsActive,
                Name = device.Name,
                Description = device.Description,
                Roles = roles,
                Preferences = preferences,
                Settings = settings,
            };

            instance.SetVersionFrom(device);

            return instance;
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }
    }
}
