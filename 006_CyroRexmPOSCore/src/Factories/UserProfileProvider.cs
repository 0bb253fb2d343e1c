/*
 * Resolves a profile context for a user on a named device. The user must exist and be active, the
 * device must exist and be active, and the user must hold an active entry for that device. The
 * stored device is merged with the user's device entry, then all roles are loaded to build the
 * context. Each failed check throws ArgumentException.
 */
namespace CyroRex.mPOS.Core.Factories
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Interfaces.Repositories;
    using Models;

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
        /// A missing user is reported as an ArgumentException rather than null, before the shared
        /// checks in the User overload run.
        /// </summary>
        public async Task<UserProfileContext> Get(string userName, string deviceName, CancellationToken cancellationToken)
        {
            var user = await users.GetByUserName(userName, cancellationToken);
            if (user is null)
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

            if (!user.IsActive)
            {
                throw new ArgumentException($"User '{user.Name}' is not active.", nameof(user));
            }

            var device = await devices.GetByName(deviceName, cancellationToken);
            // A device that exists but is inactive gets the same not-found message as a missing
            // one.
            if (device is null || !device.IsActive)
            {
                throw new ArgumentException($"Device '{deviceName}' was not found.", nameof(deviceName));
            }

            var userDevice = user.GetDevice(deviceName);
            if (userDevice is null || !userDevice.IsActive)
            {
                throw new ArgumentException($"User does not contain device with name '{deviceName}'.", nameof(deviceName));
            }

            device = device.Merge(userDevice);

            return await Create(user, device, cancellationToken);
        }

        /// <summary>
        /// Runs none of the checks above; it only loads every role and hands them, with the user
        /// and device, to UserProfileContext.Create.
        /// </summary>
        public async Task<UserProfileContext> Create(User user, Device device, CancellationToken cancellationToken)
        {
            var allRoles = await roles.GetAll(cancellationToken);

            return UserProfileContext.Create(user, device, allRoles);
        }
    }
}
