/*
 * Models a device whose environment name is the fixed string "CashRegister", with optional
 * preferences, role names and cash-register settings added to DeviceBase. Create turns a general
 * Device from that environment into this type, and DeepClone makes a separate copy. Each copies
 * IsActive, Name and Description, rebuilds the nested parts and then calls SetVersionFrom with its
 * source. Unlike the back-office device, this type exposes its one Settings object through
 * IDevice, ICashRegisterDevice and ISaleDevice, each typed as its own settings interface.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Models
{
    public sealed class CashRegisterDevice : DeviceBase, ICashRegisterDevice, ISaleDevice, IDeepCloneable<CashRegisterDevice>
    {
        public CashRegisterDevice() : base()
        {
        }

        public override string EnvName
        {
            get { return "CashRegister"; }
        }

        public DevicePreferences Preferences { get; set; }

        public CashRegisterDeviceSettings Settings { get; set; }

        public CashRegisterDevice DeepClone()
        {
            // Preferences and Roles may be null, as Create allows; a null part stays null.
            var preferences = Preferences.IfNotNull(p => p.DeepClone());
            var roles = Roles.IfNotNull(r => r.DeepClone());
            var settings = Settings.IfNotNull(s => new CashRegisterDeviceSettings(s));
            var result = new CashRegisterDevice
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

        /// <summary>
        /// Accepts only a non-null Device whose EnvName is "CashRegister". Roles, Preferences and
        /// Settings are each rebuilt through a copying constructor, and any part that is null on
        /// the input stays null on the result.
        /// </summary>
        public static CashRegisterDevice Create(Device device)
        {
            if (device == null)
                throw new ArgumentNullException(nameof(device));
            if (device.EnvName != "CashRegister")
                throw new ArgumentException(Messages.UnableToCreateDeviceWithGivenEnvirnoment);

            var roles = device.Roles.IfNotNull(r => new RoleNames(device.Roles));
            var preferences = device.Preferences.IfNotNull(p => new DevicePreferences(p));
            var settings = device.Settings.IfNotNull(s => new CashRegisterDeviceSettings(s));
            var result = new CashRegisterDevice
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

        #region Private  Members

        /// <summary>
        /// These explicit implementations return the public properties' own objects, so changes
        /// made through an interface reference show on this device.
        /// </summary>
        IDevicePreferences IDevice.Preferences
        {
            get { return Preferences; }
        }

        IRoleNames IDevice.Roles
        {
            get { return Roles; }
        }

        IDeviceSettings IDevice.Settings
        {
            get { return Settings; }
        }

        ICashRegisterDeviceSettings ICashRegisterDevice.Settings
        {
            get { return Settings; }
        }

        ISaleDeviceSettings ISaleDevice.Settings
        {
            get { return Settings; }
        }

        #endregion
    }
}
