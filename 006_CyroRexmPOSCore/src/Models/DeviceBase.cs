/*
 * Abstract versionable base for device kinds. It holds an active flag, a name, a description and
 * roles, each set through SetValue, and leaves EnvName to subclasses. Name carries the [Key]
 * attribute and is what GetId returns.
 */
using CyroRex.Collections;
using CyroRex.Validation;
using System;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.mPOS.Core.Models
{
    public abstract class DeviceBase : VersionableModel<String>
    {
        private Boolean isActive;
        private String name;
        private String description;
        private DeviceRoles roles;

        #region Public properties

        public abstract String EnvName { get; }

        #endregion Public properties

        public DeviceBase()
        {
        }

        /// <summary>
        /// Copy constructor for subclasses. It throws on null and writes IsActive, Name and
        /// Description straight into the fields, without SetValue.
        /// </summary>
        protected DeviceBase(DeviceBase device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            this.isActive = device.IsActive;
            this.name = device.Name;
            this.description = device.Description;
        }

        /// <summary>
        /// Passes the caller's validator to the versionable base. The two other constructors reach
        /// the base's parameterless constructor.
        /// </summary>
        public DeviceBase(IValidator validator) : base(validator)
        {
        }

        #region Public properties

        public Boolean IsActive
        {
            get { return this.isActive; }
            set { this.SetValue(ref this.isActive, value); }
        }

        [Key]
        public String Name
        {
            get { return this.name; }
            set { this.SetValue(ref this.name, value); }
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

        #endregion Public properties

        public override String GetId()
            => this.Name;
    }
}
