/*
 * Immutable device record keyed by Name. Both constructors take a source (a create context or any
 * IDevice), turn roles, preferences and settings into read-only objects, copy the scalar fields
 * and carry the version over with SetVersionFrom. Merge combines this device with a UserDevice by
 * filling a DeviceCreateContext and passing it back through the first constructor; DeepClone
 * passes the instance through the second. One shared validator checks every instance, and a static
 * System device stands for the SYSTEM name in the System environment.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Portos.Core.Validators;
using System.ComponentModel.DataAnnotations;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models
{
    public sealed class Device : VersionableResource, IDevice, IDeepCloneable<Device>
    {
        /// <summary>
        /// One validator instance is shared by all devices, so it must not hold per-device state.
        /// </summary>
        private static readonly DeviceValidator validator = new DeviceValidator();

        public Device(DeviceCreateContext device) : base("devices", validator)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            // The collections are converted before any property is assigned, so the exposed Roles,
            // Preferences and Settings are the read-only types and not the caller's own objects.
            var roles = device.Roles.IfNotNull(r => new ReadOnlyRoleNames(r));
            var preferences = device.Preferences.IfNotNull(ReadOnlyDevicePreferences.Create);
            var settings = device.Settings.IfNotNull(ReadOnlyDeviceSettings.Create);

            Name = device.Name;
            EnvName = device.EnvName;
            Description = device.Description;
            IsActive = device.IsActive;

            Roles = roles;
            Preferences = preferences;
            Settings = settings;

            // Copies the version from the source context rather than starting a fresh one.
            this.SetVersionFrom(device);
        }

        public Device(IDevice device) : base("devices", validator)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));

            var roles = device.Roles.IfNotNull(r => new ReadOnlyRoleNames(r));
            var preferences = device.Preferences.IfNotNull(ReadOnlyDevicePreferences.Create);
            var settings = device.Settings.IfNotNull(ReadOnlyDeviceSettings.Create);

            Name = device.Name;
            EnvName = device.EnvName;
            Description = device.Description;
            IsActive = device.IsActive;

            Roles = roles;
            Preferences = preferences;
            Settings = settings;

            this.SetVersionFrom(device);
        }

        public bool IsActive { get; }
        public const string SystemDeviceName = "SYSTEM";

        [Key]
        public string Name { get; }

        public string EnvName { get; }
        public string Description { get; }

        public ReadOnlyRoleNames Roles { get; }
        public ReadOnlyDeviceSettings Settings { get; }
        public ReadOnlyDevicePreferences Preferences { get; }

        IDevicePreferences IDevice.Preferences => Preferences;
        IRoleNames IDevice.Roles => Roles;
        IDeviceSettings IDevice.Settings => Settings;

        public Device DeepClone()
        {
            return new Device(this);
        }

        public override string GetId()
        {
            return Name;
        }

        /// <summary>
        /// Compares EnvName with the enum member's ToString text as an exact, case-sensitive string
        /// match; for example the System device returns true only for Envs.System.
        /// </summary>
        public bool IsInEnvironment(Envs environment)
        {
            return EnvName == environment.ToString();
        }

        public Device Merge(UserDevice userDevice)
        {
            if (userDevice == null)
                throw new ArgumentNullException(nameof(userDevice));

            // Name and EnvName together form the identity checked here; any difference throws
            // rather than merging unrelated devices.
            if (Name != userDevice.Name || EnvName != userDevice.EnvName)
                throw new InvalidOperationException("Merge can be performed only on devices with same name and environment name.");

            // IsActive, Description, Roles and Preferences come from userDevice, while Name,
            // EnvName and Settings stay this device's. The read-only collections are turned into
            // mutable ones to fill the context.
            var roles = userDevice.Roles.IfNotNull(x => new RoleNames(x));
            var preferences = userDevice.Preferences.IfNotNull(x => new DevicePreferences(x));
            var settings = Settings.IfNotNull(x => new DeviceSettings(x));

            var deviceCreateContext = new DeviceCreateContext
            {
                IsActive = userDevice.IsActive,
                Description = userDevice.Description,
                Roles = roles,
                Preferences = preferences,
                Name = Name,
                EnvName = EnvName,
                Settings = settings
            };

            // The merged device keeps this device's version, not the user device's.
            deviceCreateContext.SetVersionFrom(this);

            return new Device(deviceCreateContext);
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }

        private static Device CreateSystemDevice()
        {
            return new Device(new DeviceCreateContext
            {
                IsActive = true,
                EnvName = Envs.System.ToString(),
                Name = SystemDeviceName,
                Roles = null,
                Description = null,
                Preferences = null,
                Settings = new DeviceSettings()
            });
        }
        /// <summary>
        /// Built once when the type initializes and reused afterwards; it has empty settings and
        /// null roles, preferences and description.
        /// </summary>
        internal static Device System { get; } = CreateSystemDevice();
    }
}
