/*
 * Models a stored user resource that is identified by Id and validated by one shared
 * UserValidator. Users are filled from a UserCreateUpdateContext through Merge, which replaces the
 * devices and, when a password is given, rehashes it through SetPassword. Role checks go from
 * HasRole to FindDevice and then to the device's own roles. Virtual users skip those checks, but
 * SetPassword and AuthenticatePassword throw for them.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Validators;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models
{
    public sealed class User : VersionableResource
    {
        internal const string SystemUserName = "SYSTEM";
        private static readonly UserValidator validator = new UserValidator();

        /// <summary>
        /// Every instance shares the one static validator and the resource name "users". Strings
        /// start empty rather than null, and the device list starts empty.
        /// </summary>
        public User() : base("users", validator)
        {
            Name = string.Empty;
            UserName = string.Empty;
            Devices = new UserDeviceList();
        }

        public User(UserDeviceList devices) : this()
        {
            if (devices == null) throw new ArgumentNullException("devices");

            Devices = devices.DeepClone();
        }
        

        public string Id { get; set; }
        public bool IsActive { get; set; }
        public bool IsVirtual { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string FeatureName { get; set; }
        public UserDeviceList Devices { get; private set; }

        /// <remarks>For new users, this property will return <c>null</c>.</remarks>
        public string PasswordHash { get; set; }

        /// <remarks>For new users, this property will return <c>null</c>.</remarks>
        public string Salt { get; set; }
        public bool HasPassword { get { return !string.IsNullOrEmpty(PasswordHash); } }

        internal void Merge(UserCreateUpdateContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            // Devices are replaced, not merged: a null list in the context leaves the user with an
            // empty one. Id is not taken from the context.
            var devices = context.Devices != null
                ? new UserDeviceList(context.Devices)
                : new UserDeviceList();

            IsActive = context.IsActive;
            IsVirtual = context.IsVirtual;
            UserName = context.UserName;
            FeatureName = context.FeatureName;
            Name = context.Name;
            Devices = devices;

            // A null password keeps the current hash and salt, while an empty string clears the
            // hash. For a virtual user a non-null password throws here, after the other fields
            // have already been overwritten.
            if (context.Password != null)
            {
                SetPassword(context.Password);
            }
        }

        public void SetPassword(string password)
        {
            EnsureNonVirtualUser();

            // A new salt is generated even for an empty password, so Salt is replaced while
            // PasswordHash becomes null.
            Salt = SecurityHelper.GenerateSalt();
            PasswordHash = string.IsNullOrEmpty(password) ? null : SecurityHelper.HashPassword(password, Salt);
        }

        public bool AuthenticatePassword(System.Security.SecureString password)
        {
            EnsureNonVirtualUser();

            // The first branch succeeds when no hash is stored and the given password is null or
            // empty. Every other case is decided by SecurityHelper using the stored salt and hash.
            return string.IsNullOrEmpty(PasswordHash) && (password == null || password.Length == 0) ||
                   Helpers.SecurityHelper.AuthenticatePassword(Salt, PasswordHash, password);
        }

        public bool HasDevice(string deviceName)
        {
            return FindDevice(deviceName) != null;
        }

        public UserDevice FindDevice(string deviceName)
        {
            return Devices?.FindByNameOrDefault(deviceName);
        }

        public bool HasRole(string deviceName, Roles role)
        {
            string roleName = RoleHelper.GetRoleName(role);

            return HasRole(deviceName, roleName);
        }

        public bool HasRole(string deviceName, string roleName)
        {
            // Virtual users pass every role check without a device lookup. For other users a
            // missing device throws instead of returning false.
            if (IsVirtual) return true;

            UserDevice device = FindDevice(deviceName);

            if (device == null) throw new ArgumentException("Device '{0}' does not exist.".FormatWith(deviceName));

            return device.HasRole(roleName);
        }

        void EnsureNonVirtualUser()
        {
            if (IsVirtual) throw new InvalidOperationException("Unable to perform operation on virtual user.");
        }

        public sealed override string GetId() => Id;
    }
}
