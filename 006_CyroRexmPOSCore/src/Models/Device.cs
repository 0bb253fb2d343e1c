/*
 * Models a named device in an environment, with an active flag, description, roles, preferences
 * and settings, each set through SetValue. Copies come three ways. The IDevice constructor
 * rebuilds another implementation's parts as this assembly's concrete types. DeepClone clones each
 * part inside a BeginInit/EndInit block and passes the source to SetVersionFrom. Merge starts from
 * a deep clone and lays a UserDevice's per-user values over it. The explicit IDevice members
 * expose the concrete parts through their interfaces.
 */
using CyroRex.Collections;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Validators;
using System;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class Device : VersionableModel<String>, IDevice, IDeepCloneable<Device>
    {
        #region Private members

        /// <summary>
        /// A single validator instance is shared by every Device made with the parameterless
        /// constructor.
        /// </summary>
        private static readonly DeviceValidator validator = new DeviceValidator();

        #endregion Private members

        private Boolean isActive;
        private String name;
        private String envName;
        private String description;
        private DeviceRoles roles;
        private DevicePreferences preferences;
        private DeviceSettings settings;

        public Device()
            : base(validator)
        {
        }

        /// <summary>
        /// Lets code in this assembly supply a different validator.
        /// </summary>
        internal Device(CyroRex.Validation.IValidator validator) : base(validator)
        {
        }

        /// <summary>
        /// Writes the fields directly, bypassing SetValue. Roles, preferences and settings each go
        /// through IfNotNull with a copying constructor, so each part the lambda runs on becomes a
        /// new concrete instance. This constructor chains to the base's parameterless constructor,
        /// not to the one taking the shared validator.
        /// </summary>
        public Device(IDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var roles = device.Roles.IfNotNull(r => new DeviceRoles(r));
            var preferences = device.Preferences.IfNotNull(p => new DevicePreferences(p));
            var settings = device.Settings.IfNotNull(s => new DeviceSettings(s));

            this.name = device.Name;
            this.envName = device.EnvName;
            this.description = device.Description;
            this.isActive = device.IsActive;
            this.roles = roles;
            this.preferences = preferences;
            this.settings = settings;
        }

        public Boolean IsActive
        { 
            get { return this.isActive; }
            set { this.SetValue(ref this.isActive, value); }
        }

        /// <summary>
        /// Name is the key and the value GetId returns. Merge requires it to match.
        /// </summary>
        [Key]
        public String Name
        {
            get { return this.name; }
            set { this.SetValue(ref this.name, value); }
        }

        public String EnvName
        {
            get { return this.envName; }
            set { this.SetValue(ref this.envName, value); }
        }

        public String Description
        {
            get { return this.description; }
            set { this.SetValue(ref this.description, value); }
        }

        public DeviceRoles Roles
        {
            get { return this.roles; }
            set { this.SetValue(ref this.roles, value); }
        }

        public DeviceSettings Settings
        {
            get { return this.settings; }
            set { this.SetValue(ref this.settings, value); }
        }

        public DevicePreferences Preferences
        {
            get { return this.preferences; }
            set { this.SetValue(ref this.preferences, value); }
        }

        #region IDevice implementation

        /// <summary>
        /// The explicit members return the concrete properties typed as their interfaces, so
        /// IDevice callers see the same objects.
        /// </summary>
        IDevicePreferences IDevice.Preferences
        {
            get { return this.Preferences; }
        }

        IDeviceRoles IDevice.Roles
        {
            get { return this.Roles; }
        }

        IDeviceSettings IDevice.Settings
        {
            get { return this.Settings; }
        }

        #endregion IDevice implementation

        #region IDeepCloneable implementation

        public Device DeepClone()
        {
            // All three parts are cloned before the new device exists.
            var clonePreferences = this.preferences?.DeepClone();    // This code cannot be moved into the Preferences setter
            var cloneRoles = this.Roles?.DeepClone();                // This code cannot be moved into the Roles setter
            var cloneSettings = this.settings?.DeepClone();          // This code cannot be moved into the Settings setter

            var device = new Device();
            device.BeginInit();
            device.IsActive = this.IsActive;
            device.Name = this.Name;
            device.EnvName = this.EnvName;
            device.Description = this.Description;
            // Roles goes through its setter, while preferences and settings are written straight
            // to the new device's fields. SetVersionFrom runs inside the init block, before
            // EndInit.
            device.Roles = cloneRoles;
            device.preferences = clonePreferences;
            device.settings = cloneSettings;
            device.SetVersionFrom(this);
            device.EndInit();

            return device;
        }

        #endregion IDeepCloneable implementation

        public override String GetId()
            => this.Name;

        /// <summary>
        /// Merges devices with the same name and envronment name.
        /// </summary>
        /// <returns>The new merged device.</returns>
        public Device Merge(UserDevice userDevice)
        {
            // Throws on a null user device, then requires equal Name and EnvName. Example: merging
            // device 'pos1' in 'prod' with a user device 'pos1' in 'test' throws
            // InvalidOperationException. The result is a new device, and this one is not modified.
            if (userDevice == null)
            {
                throw new ArgumentNullException(nameof(userDevice));
            }
            else if (!(this.Name == userDevice.Name && this.EnvName == userDevice.EnvName))
            {
                throw new InvalidOperationException("Merge can be performed only on devices with same name and environment name.");
            }

            // Starting from DeepClone gives the result the version state that SetVersionFrom takes
            // from this device, before the user values are laid over it.
            var device = this.DeepClone();

            // Preferences are always rebuilt from the user device's. Roles come from the user
            // device when present and are null otherwise. This device's own preferences and roles
            // are not kept.
            var preferences = new DevicePreferences(userDevice.Preferences);
            var roles = userDevice.Roles.IfNotNull(x => new DeviceRoles(x));

            device.BeginInit();
            device.IsActive = userDevice.IsActive;
            device.Description = userDevice.Description;
            device.Name = this.Name;
            device.EnvName = this.EnvName;
            device.Roles = roles;
            device.Preferences = preferences;
            // Settings come from this device, through a second DeepClone separate from the one
            // used at the start of Merge.
            device.Settings = this.Settings?.DeepClone();
            device.EndInit();

            return device;
        }

        #region IDeepCloneable implementation

        Object IDeepCloneable.DeepClone()
            => this.DeepClone();

        #endregion IDeepCloneable implementation
    }
}
