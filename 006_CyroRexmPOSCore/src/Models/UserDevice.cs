/*
 * Represents a user's entry for one device: whether it is active, the device's environment and
 * name, a description, the role names granted on that device and the device preferences.
 * Properties are set through SetValue, and HasRole answers role checks by enum or by name.
 * DeepClone gives a copy whose roles and preferences are separate objects. Equality and hashing
 * use all six values.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;
    using CyroRex.Data;
    using CyroRex.Data.Extensions;
    using CyroRex.Validation;
    using CyroRex.mPOS.Core.Helpers;
    using CyroRex.mPOS.Core.Validators;

    public sealed class UserDevice : DomainObject, IDeepCloneable<UserDevice>
    {
        private static readonly UserDeviceValidator validator = new UserDeviceValidator();
        private bool isActive;
        private string envName;
        private string name;
        private DeviceRoles roles;
        private string description;
        private DevicePreferences preferences;

        /// <summary>
        /// A new entry starts inactive, with an empty description, empty roles and empty
        /// preferences; envName and name stay null until they are set.
        /// </summary>
        public UserDevice()
            : base(validator)
        {
            this.description = string.Empty;
            this.roles = new DeviceRoles();
            this.preferences = new DevicePreferences();
        }

        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            set
            {
                this.SetValue(ref this.isActive, value);
            }
        }

        public string EnvName
        {
            get
            {
                return this.envName;
            }

            set
            {
                this.SetValue(ref this.envName, value);
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.SetValue(ref this.name, value);
            }
        }

        public DeviceRoles Roles
        {
            get
            {
                return this.roles;
            }

            set
            {
                this.SetValue(ref this.roles, value);
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.SetValue(ref this.description, value);
            }
        }

        public DevicePreferences Preferences
        {
            get
            {
                return this.preferences;
            }

            set
            {
                this.SetValue(ref this.preferences, value);
            }
        }

        public bool HasRole(Roles role)
        {
            // RoleHelper maps the enum to its name, so both overloads end in the same name check.
            string roleName = RoleHelper.GetRoleName(role);
            return this.HasRole(roleName);
        }

        public bool HasRole(string roleName)
        {
            var roles = this.Roles;
            // A null Roles means no role is granted, so the method returns false instead of
            // throwing.
            return roles != null && roles.Contains(roleName);
        }

        public UserDevice DeepClone()
        {
            // Roles and preferences are cloned so that edits on the copy do not reach this
            // instance; a null part stays null.
            var orderPrinterRights = this.roles?.DeepClone();
            var preferences = this.Preferences?.DeepClone();

            // The initializer sets the private fields directly, bypassing the property setters and
            // their SetValue calls.
            return new UserDevice
            {
                isActive = this.isActive,
                envName = this.envName,
                name = this.name,
                roles = orderPrinterRights,
                description = this.description,
                preferences = preferences
            };
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as UserDevice);
        }

        public bool Equals(UserDevice other)
        {
            if (object.ReferenceEquals(this, other))
            {
                return true;
            }

            if (object.ReferenceEquals(other, null))
            {
                return false;
            }

            // All six values must match, and the strings use ordinary case-sensitive equality.
            return this.IsActive == other.IsActive
                && this.EnvName == other.EnvName
                && this.Name == other.Name
                && this.Roles == other.Roles
                && this.Description == other.Description
                &&  this.Preferences == other.Preferences;
        }

        public override int GetHashCode()
        {
            // Folds the six values in the same order that Equals checks them, using the FNV prime
            // and offset basis.
            const int p = 16777619;
            int hash = unchecked((int)2166136261).GetHashCode();

            hash = (hash * p) ^ this.IsActive.GetHashCode();
            hash = (hash * p) ^ this.EnvName?.GetHashCode() ?? 0;
            hash = (hash * p) ^ this.Name?.GetHashCode() ?? 0;
            hash = (hash * p) ^ this.Roles?.GetHashCode() ?? 0;
            hash = (hash * p) ^ this.Description?.GetHashCode() ?? 0;
            hash = (hash * p) ^ this.Preferences?.GetHashCode() ?? 0;

            return hash;
        }

        public static bool operator ==(UserDevice item1, UserDevice item2)
        {
            // The same reference, including both null, is equal and exactly one null is unequal;
            // otherwise Equals decides.
            if (object.ReferenceEquals(item1, item2))
            {
                return true;
            }

            if (object.ReferenceEquals(item1, null) || object.ReferenceEquals(item2, null))
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(UserDevice item1, UserDevice item2)
        {
            return !(item1 == item2);
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }
    }
}
