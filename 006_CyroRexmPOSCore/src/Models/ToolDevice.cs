/*
 * Represents a device of the "Tool" environment and narrows the base device's preferences and
 * settings to the concrete DevicePreferences and ToolDeviceSettings types. The new properties hide
 * the base ones, and the explicit IDevice members return these hiding fields, while Roles still
 * comes from the base class. Create converts a general Device after checking its EnvName, and
 * DeepClone copies an existing ToolDevice. Both fill the new instance between BeginInit and
 * EndInit and copy the version from the source.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;
    using CyroRex.Common.Extensions;
    using CyroRex.Data;
    using CyroRex.mPOS.Core.Extensions;
    using CyroRex.mPOS.Core.Resources;

    public sealed class ToolDevice : DeviceBase, IDeepCloneable<ToolDevice>, IDevice
    {
        private DevicePreferences preferences;
        private ToolDeviceSettings settings;

        public ToolDevice()
            : base()
        {
        }

        public override string EnvName => "Tool";

        /// <summary>
        /// This property hides the base Preferences, so code that holds the object as DeviceBase
        /// reads the base member, not this field.
        /// </summary>
        public new DevicePreferences Preferences
        {
            get => this.preferences;
            set => this.SetValue(ref this.preferences, value);
        }

        public new ToolDeviceSettings Settings
        {
            get => this.settings;
            set => this.SetValue(ref this.settings, value);
        }

        IDevicePreferences IDevice.Preferences => this.preferences;

        IDeviceRoles IDevice.Roles => this.Roles;

        IDeviceSettings IDevice.Settings => this.settings;

        public ToolDevice DeepClone()
        {
            // Preferences, Roles and Settings may be null, and a null part stays null.
            var preferences = this.Preferences.IfNotNull(p => p.DeepClone());
            var roles = this.Roles.IfNotNull(r => r.DeepClone());
            var settings = this.Settings.IfNotNull(s => new ToolDeviceSettings(s));

            ToolDevice toDeepCloned = new ToolDevice();

            // All assignments and the version copy sit between BeginInit and EndInit; any new
            // field copied here belongs inside this pair as well.
            toDeepCloned.BeginInit();

            toDeepCloned.IsActive = this.IsActive;
            toDeepCloned.Name = this.Name;
            toDeepCloned.Description = this.Description;
            toDeepCloned.Preferences = preferences;
            toDeepCloned.Roles = roles;
            toDeepCloned.Settings = settings;
            toDeepCloned.SetVersionFrom(this);

            toDeepCloned.EndInit();

            return toDeepCloned;
        }

        public static ToolDevice Create(Device device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // The comparison is exact and case-sensitive, so an EnvName of "tool" is rejected with
            // ArgumentException.
            if (device.EnvName != "Tool")
            {
                throw new ArgumentException(Messages.UnableToCreateDeviceWithGivenEnvirnoment);
            }

            var toCreate = new ToolDevice();
            // Roles, preferences and settings are rebuilt through their constructors from the
            // source's values; a null part on the source stays null.
            var roles = device.Roles.IfNotNull(r => new DeviceRoles(device.Roles));
            var preferences = device.Preferences.IfNotNull(p => new DevicePreferences(p));
            var settings = device.Settings.IfNotNull(s => new ToolDeviceSettings(s));

            toCreate.BeginInit();

            toCreate.IsActive = device.IsActive;
            toCreate.Name = device.Name;
            toCreate.Description = device.Description;
            toCreate.Roles = roles;
            toCreate.Preferences = preferences;
            toCreate.Settings = settings;
            toCreate.SetVersionFrom(device);

            toCreate.EndInit();

            return toCreate;
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }
    }
}
