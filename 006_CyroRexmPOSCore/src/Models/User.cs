/*
 * Represents a user account with an active flag, a display name, a user name, a list of per-device
 * entries and a salted password hash. The user name also serves as the model id. Passwords change
 * only through SetPassword, which draws a new salt on each call, and are checked through
 * AuthenticatePassword. Merge applies a UserCreateUpdateContext onto an existing user. Role checks
 * go from the user to the named device and then to that device's roles.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;
    using CyroRex.Common.Extensions;
    using CyroRex.Validation;
    using CyroRex.mPOS.Core.Helpers;
    using CyroRex.mPOS.Core.Validators;

    public sealed class User : VersionableModel<string>
    {
        private static readonly UserValidator validator = new UserValidator();
        private bool isActive;
        private string name;
        private string userName;
        private UserDeviceList devices;
        private string passwordHash;
        private string salt;

        /// <summary>
        /// Starts with an empty salt and an empty hash, which AuthenticatePassword treats as having
        /// no password.
        /// </summary>
        public User()
            : this(string.Empty, string.Empty)
        {
        }

        public User(string salt, string passwordHash)
            : base(validator)
        {
            // A new user starts active, with an empty name and device list; userName stays null
            // until it is set.
            this.isActive = true;
            this.name = string.Empty;
            this.devices = new UserDeviceList();
            this.salt = salt;
            this.passwordHash = passwordHash;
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

        public string UserName
        {
            get
            {
                return this.userName;
            }

            set
            {
                this.SetValue(ref this.userName, value);
            }
        }

        public UserDeviceList Devices
        {
            get
            {
                return this.devices;
            }

            set
            {
                this.SetValue(ref this.devices, value);
            }
        }

        public string PasswordHash
        {
            get
            {
                return this.passwordHash;
            }

            private set
            {
                this.passwordHash = value;
            }
        }

        public string Salt
        {
            get
            {
                return this.salt;
            }

            private set
            {
                this.salt = value;
            }
        }

        internal void Merge(UserCreateUpdateContext context)
        {
            // A new UserDeviceList is built from the context's devices; a null list in the context
            // makes Devices null.
            var devices = context.Devices.IfNotNull(d => new UserDeviceList(d));

            this.IsActive = context.IsActive;
            this.UserName = context.UserName;
            this.Name = context.Name;
            this.Devices = devices;

            // A null Password leaves the salt and hash unchanged, so an update without a password
            // keeps the old one; an empty string instead clears the password through SetPassword.
            // ConfirmPassword is not read here.
            if (context.Password != null)
            {
                this.SetPassword(context.Password);
            }
        }

        public void SetPassword(string password)
        {
            // A new salt is drawn on every call, so setting the same password twice gives two
            // different hashes.
            this.Salt = SecurityHelper.GenerateSalt();
            // A null or empty password gives an empty hash; for example, SetPassword("") followed
            // by AuthenticatePassword(null) returns true.
            this.PasswordHash = string.IsNullOrEmpty(password) ? string.Empty : SecurityHelper.HashPassword(password, this.Salt);
        }

        public bool AuthenticatePassword(System.Security.SecureString password)
        {
            // Only the no-password case is answered here; every other check goes to SecurityHelper
            // with the stored salt and hash.
            if (this.PasswordHash == string.Empty && (password == null || password.Length == 0))
            {
                return true;
            }

            return SecurityHelper.AuthenticatePassword(this.Salt, this.PasswordHash, password);
        }

        public bool HasDevice(string deviceName)
        {
            return this.GetDevice(deviceName) != null;
        }

        public UserDevice GetDevice(string deviceName)
        {
            return this.Devices.GetByNameOrDefault(deviceName);
        }

        public bool HasRole(string deviceName, Roles role)
        {
            var roleName = RoleHelper.GetRoleName(role);
            return this.HasRole(deviceName, roleName);
        }

        public bool HasRole(string deviceName, string roleName)
        {
            var device = this.GetDevice(deviceName);

            // Unlike HasDevice, which returns false, this throws ArgumentException for an unknown
            // device name.
            if (device == null)
            {
                throw new ArgumentException("Device '{0}' does not exist.".FormatWith(deviceName));
            }

            return device.HasRole(roleName);
        }

        public override string GetId()
        {
            // The id is the user name, so changing UserName changes the id.
            return this.UserName;
        }
    }
}
