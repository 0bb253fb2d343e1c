/*
 * Represents a cash-register device that carries preferences, roles and settings on top of the
 * DeviceBase members and exposes them through the device, cash-register and sale interfaces.
 * DeepClone copies an existing CashRegisterDevice, and Create converts a general Device whose
 * EnvName is "CashRegister". Both first copy the child objects, then assign every member between
 * BeginInit and EndInit, and carry the version across with SetVersionFrom.
 */
using System;
using CyroRex.Data;
using static CyroRex.Common.Extensions.ObjectExtensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class CashRegisterDevice : DeviceBase,
        ICashRegisterDevice, ISaleDevice,
        IDeepCloneable<CashRegisterDevice>
    {
        private DevicePreferences preferences;
        private CashRegisterDeviceSettings settings;

        public CashRegisterDevice()
        {
        }

        #region Properties

        //IDevice
        public override string EnvName => "CashRegister";
        public DevicePreferences Preferences { get => this.preferences; set => SetValue(ref this.preferences, value); }
        public CashRegisterDeviceSettings Settings { get => this.settings; set => SetValue(ref this.settings, value); }
        /// <summary>
        /// These explicit interface members return the same preferences and settings instances as
        /// the public properties, so a change made through any interface view is seen by all of
        /// them.
        /// </summary>
        IDevicePreferences IDevice.Preferences => this.preferences;
        IDeviceRoles IDevice.Roles => this.Roles;
        IDeviceSettings IDevice.Settings => this.Settings;

        ICashRegisterDeviceSettings ICashRegisterDevice.Settings => this.Settings;
        ISaleDeviceSettings ISaleDevice.Settings => this.Settings;

        #endregion

        #region Methods

        /// <summary>
        /// Children are copied before the new device is touched: preferences and roles through
        /// their DeepClone, settings through the copy constructor. Any member added to this class
        /// needs its own assignment inside the BeginInit/EndInit block, or clones will not carry
        /// it.
        /// </summary>
        public CashRegisterDevice DeepClone()
        {
            var preferences = this.Preferences.IfNotNull(p => p.DeepClone());
            var roles = this.Roles.IfNotNull(r => r.DeepClone());
            var settings = this.Settings.IfNotNull(s => new CashRegisterDeviceSettings(s));

            var device = new CashRegisterDevice();
            device.BeginInit();
            device.IsActive = this.IsActive;
            device.Name = this.Name;
            device.Description = Description;
            device.Preferences = preferences;
            device.Roles = roles;
            device.Settings = settings;
            device.SetVersionFrom(this);
            device.EndInit();
            return device;
        }

        object CyroRex.Data.IDeepCloneable.DeepClone() => this.DeepClone();

        #endregion

        #region Static

        public static CashRegisterDevice Create(Device device)
        {
            if (device is null)
                throw new ArgumentNullException(nameof(device));
            // The source must report the same environment name this class returns from EnvName;
            // any other name raises an ArgumentException before anything is copied.
            if (device.EnvName != "CashRegister")
                throw new ArgumentException(Messages.UnableToCreateDeviceWithGivenEnvirnoment);

            var newDev = new CashRegisterDevice();

            var roles = device.Roles.IfNotNull(r => new DeviceRoles(device.Roles));
            var preferences = device.Preferences.IfNotNull(p => new DevicePreferences(p));
            var settings = device.Settings.IfNotNull(s => new CashRegisterDeviceSettings(s));

            newDev.BeginInit();
            newDev.IsActive = device.IsActive;
            newDev.Name = device.Name;
            newDev.Description = device.Description;
            newDev.Roles = roles;
            newDev.Preferences = preferences;
            newDev.Settings = settings;
            newDev.SetVersionFrom(device);
            newDev.EndInit();

            return newDev;
        }

        #endregion
    }
}
