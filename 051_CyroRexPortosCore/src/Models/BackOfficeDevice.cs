/*
 * Models a device whose environment name is the fixed string "BackOffice", with optional
 * preferences, role names and back-office settings added to what DeviceBase supplies. Create
 * builds one from a general Device after checking the environment name, and DeepClone builds a
 * separate copy. Both copy IsActive, Name and Description, rebuild the nested parts, and finish by
 * calling SetVersionFrom with their source. Code that holds it only as IDevice can read the
 * preferences and roles but not the settings.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Models
{
    public sealed class BackOfficeDevice : DeviceBase, IDevice, IDeepCloneable<BackOfficeDevice>
    {
        private DevicePreferences preferences;

        private BackOfficeDeviceSettings settings;

        public BackOfficeDevice() : base()
        {
        }

        /// <summary>
        /// Create compares a Device's EnvName against this same literal, so the two must stay equal
        /// or Create will reject every input.
        /// </summary>
        public override string EnvName
        {
            get { return "BackOffice"; }
        }

        public DevicePreferences Preferences
        {
            get { return preferences; }
            set { preferences = value; }
        }

        public BackOfficeDeviceSettings Settings
        {
            get { return settings; }
            set { settings = value; }
        }

        IDevicePreferences IDevice.Preferences
        {
            get { return preferences; }
        }

        IRoleNames IDevice.Roles
        {
            get { return Roles; }
        }

        /// <summary>
        /// Reading settings through the IDevice interface throws NotSupportedException, so callers
        /// need the BackOfficeDevice type to reach the Settings property.
        /// </summary>
        IDeviceSettings IDevice.Settings
        {
            get { throw new NotSupportedException(); }
        }

        public BackOfficeDevice DeepClone()
        {
            // Preferences and Roles may be null, as Create allows; a null part stays null.
            var preferences = Preferences.IfNotNull(p => p.DeepClone());
            var roles = Roles.IfNotNull(r => r.DeepClone());
            // Settings are copied through the BackOfficeDeviceSettings constructor that takes an
            // existing instance, the same one Create uses.
            var settings = Settings.IfNotNull(s => new BackOfficeDeviceSettings(s));
            var result = new BackOfficeDevice
            {
                IsActive = IsActive,
                Name = Name,
                Description = Description,
                Preferences = preferences,
                Roles = roles,
                Settings = settings
            };
            result.SetVersionFrom(this);
            return result;
        }

        public static BackOfficeDevice Create(Device device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            // A Device from any other environment, such as "CashRegister", is refused with an
            // ArgumentException before any part is copied.
            if (device.EnvName != "BackOffice")
                throw new ArgumentException(Messages.UnableToCreateDeviceWithGivenEnvirnoment);

            var roles = device.Roles.IfNotNull(r => new RoleNames(device.Roles));
            var preferences = device.Preferences.IfNotNull(p => new DevicePreferences(p));
            var settings = device.Settings.IfNotNull(s => new BackOfficeDeviceSettings(s));
            var result = new BackOfficeDevice
            {
                IsActive = device.IsActive,
                Name = device.Name,
                Description = device.Description,
                Roles = roles,
                Preferences = preferences,
                Settings = settings
            };
            result.SetVersionFrom(device);
            return result;
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
