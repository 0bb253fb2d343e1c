/*
 * Builds an immutable snapshot of a user's identity, effective rights and current device. Create
 * checks that the user is active, expands the device's role names into rights through MapRoles,
 * and wraps the device. The copy constructor rebuilds the read-only rights and device from any
 * IUserProfileContext. A static SystemAdmin snapshot stands for the built-in virtual system user
 * with the admin role.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Helpers;

namespace CyroRex.Portos.Core.Models
{
    public sealed class UserProfileContext : IUserProfileContext
    {
        public UserProfileContext(IUserProfileContext context)
        {
            if (context == null) throw new ArgumentNullException("context");

            var rights = new ReadOnlyUserRights(context.Rights);
            var device = context.Device.IfNotNull(x => new UserProfileContextDevice(x));

            Id = context.Id;
            IsVirtual = context.IsVirtual;
            UserName = context.UserName;
            FeatureName = context.FeatureName;
            Name = context.Name;
            Rights = rights;
            Device = device;
        }

        internal UserProfileContext(
            string id,
            bool isVirtual,
            string userName,
            string moduleName,
            string name,
            IEnumerable<string> rights,
            IUserProfileContextDevice device)
        {            
            Id = id;
            IsVirtual = isVirtual;
            UserName = userName;
            FeatureName = moduleName;
            Name = name;
            Rights = new ReadOnlyUserRights(rights);
            // The device is copied again through the interface constructor, which throws on null.
            Device = new UserProfileContextDevice(device);
        }

        public string Id { get; }
        public bool IsVirtual { get; }
        public string UserName { get; }
        public string FeatureName { get; }
        public string Name { get; }
        public ReadOnlyUserRights Rights { get; }
        public UserProfileContextDevice Device { get; }

        /// <summary>
        /// Each role name that matches a Role by exact Name is replaced by that role's rights, and
        /// unmatched names pass through unchanged. Example: names [Admin, X], with Admin holding
        /// [Read, Write], yield Read, Write, X. A null name list yields nothing, and the sequence
        /// is produced lazily.
        /// </summary>
        static IEnumerable<string> MapRoles(IEnumerable<string> roleNames, IEnumerable<Role> roles)
        {
            foreach (string roleName in (roleNames ?? Enumerable.Empty<string>()))
            {
                var role = roles.FirstOrDefault(r => r.Name == roleName);

                if (role != null) foreach (string right in role.Rights) yield return right;
                else yield return roleName;
            }
        }

        internal static UserProfileContext SystemAdmin { get; } = CreateSystemAdmin();

        public static UserProfileContext Create(User user, Device device, Role[] roles)
        {
            return Create(UserProfile.Create(user), device, roles);
        }

        public static UserProfileContext Create(UserProfile user, Device device, Role[] roles)
        {
            if (user == null) throw new ArgumentNullException("user");
            if (device == null) throw new ArgumentNullException("device");

            // Inactive users are rejected before any rights are computed.
            if (user.IsActive == false)
            {
                throw new ArgumentException("User '" + user.Name + "' (Module: " + user.FeatureName + ") is not active.",
                                            "user");
            }

            var rights = MapRoles(device.Roles, roles);
            var userDevice = UserProfileContextDevice.Create(device);

            return new UserProfileContext(user.Id, user.IsVirtual, user.UserName, user.FeatureName, user.Name, rights,
                                          userDevice);
        }

        static UserProfileContext CreateSystemAdmin()
        {
            var rights = new UserRights { RoleHelper.GetRoleName(Roles.Admin) };
            var device = UserProfileContextDevice.Create(Models.Device.System);

            // Id and FeatureName are null, the user is virtual, and both name fields hold
            // SystemUserName.
            return new UserProfileContext(null, true, User.SystemUserName, null, User.SystemUserName, rights, device);
        }

        /// <summary>
        /// Explicit interface members expose the concrete read-only types through the
        /// IUserProfileContext contract.
        /// </summary>
        IUserProfileContextDevice IUserProfileContext.Device { get { return Device; } }
        IReadOnlyUserRights IUserProfileContext.Rights { get { return Rights; } }
    }
}
