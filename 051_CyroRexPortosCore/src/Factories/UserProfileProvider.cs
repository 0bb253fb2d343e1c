/*
 * Resolves a user and a device name into a UserProfileContext. The overloads form a chain: user
 * name to User through the repository, then to UserProfile, then activity and device checks, and
 * finally a context built with every role. The device must exist and be active, except the name
 * SYSTEM, which maps to Device.System without a lookup. It must also appear as active among the
 * user's own devices, and those settings are merged onto it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Factories
{
    using Models;
    using Models.Security;
    using Portos.Core.Interfaces;
    using Interfaces.Repositories;


    public sealed class UserProfileProvider : IUserProfileProvider
    {
        private readonly IDeviceRepository devices;
        private readonly IUserRepository users;
        private readonly IRoleRepository roles;

        public UserProfileProvider(IDeviceRepository devices, IUserRepository users, IRoleRepository roles)
        {
            this.roles = roles;
            this.users = users;
            this.devices = devices;
        }

        /// <summary>
        /// An unknown user name is reported as an ArgumentException, not returned as null.
        /// </summary>
        public async Task<UserProfileContext> Get(string userName, string deviceName, CancellationToken cancellationToken)
        {
            var user = await users.FindByUserName(userName, cancellationToken);

            if (user == null)
            {
                throw new ArgumentException($"User '{userName}' was not found.", nameof(userName));
            }

            return await Get(user, deviceName, cancellationToken);
        }

        public async Task<UserProfileContext> Get(User user, string deviceName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            var userProfile = UserProfile.Create(user);

            return await Get(userProfile, deviceName, cancellationToken).ConfigureAwait(false);
        }

        public async Task<UserProfileContext> Get(UserProfile user, string deviceName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (!user.IsActive)
            {
                throw new ArgumentException($"User '{user.Name}' is not active.", nameof(user));
            }

            Device device;

            // This is an exact, case-sensitive string comparison. The user must still list an
            // active device named SYSTEM, because the per-user check below applies to every device
            // name.
            if (deviceName == "SYSTEM")
            {
                device = Device.System;
            }
            else
            {
                device = await devices.GetByName(deviceName, cancellationToken);

                if (device == null || !device.IsActive)
                {
                    throw new ArgumentException($"Device '{deviceName}' was not found.", nameof(deviceName));
                }
            }

            var userDevice = user.Devices.FindByNameOrDefault(deviceName);

            if (userDevice is null || !userDevice.IsActive)
            {
                throw new ArgumentException($"User does not contain device with name '{deviceName}'.", nameof(deviceName));
            }

            // The merged device replaces the looked-up one and is what goes into the context.
            device = device.Merge(userDevice);

            return await Create(user, device, cancellationToken);
        }

        /// <summary>
        /// The public overload takes a User. The private one below takes a UserProfile. Both load
        /// the full role set on every call and pass all of it to UserProfileContext.Create.
        /// </summary>
        public async Task<UserProfileContext> Create(User user, Device device, CancellationToken cancellationToken)
        {
            var roles = await this.roles.GetAll(cancellationToken);
            return UserProfileContext.Create(user, device, roles);
        }

        private async Task<UserProfileContext> Create(UserProfile user, Device device, CancellationToken cancellationToken)
        {
            var roles = await this.roles.GetAll(cancellationToken);
            return UserProfileContext.Create(user, device, roles);
        }
    }
}
