/*
 * Exposes devices from an injected repository and checks the calling principal before each
 * operation. Devices are addressed by name for lookup, upsert detection and deletion. Queries and
 * counts need only authentication and pass straight through to the repository. Create, upsert and
 * delete each need their own role. Create and upsert validate the device and report a
 * DuplicateKeyException as a validation exception. After a successful change, each write first
 * raises a local event through the base class and then awaits a notification for the devices
 * resource.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Validation.Extensions;

namespace CyroRex.mPOS.Core.Services
{
    public class DeviceService : NotificationServiceBase, IDeviceService
    {
        /// <summary>
        /// The single shared dependency; the user-only GetAll returns it directly as the queryable
        /// source.
        /// </summary>
        private readonly IDeviceRepository devices;

        public DeviceService(IEventAggregator eventAggregator, INotificationService notificationService, IDeviceRepository deviceRepository)
            : base(eventAggregator, notificationService)
        {
            // Throws at construction so a missing repository cannot surface later as a null
            // reference.
            devices = deviceRepository ?? throw new ArgumentNullException(nameof(deviceRepository));
        }

        public IQueryable<Device> GetAll(PortosPrincipal user)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // Callers compose their own query on this source, and those queries run through the
            // repository's provider rather than over a loaded copy.
            return devices;
        }

        public Task<Device[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return devices.GetAll(cancellationToken);
        }

        public Task<IQueryResult<Device>> GetAll(PortosPrincipal user, DeviceQuery query, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return devices.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return devices.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, DeviceQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return devices.Count(filter, cancellationToken);
        }

        public Task<Device> GetByName(PortosPrincipal user, string deviceName, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            // Both a null and an empty name are rejected before authentication is checked or the
            // repository is called.
            if (deviceName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(deviceName));

            user.RequireAuthentication();

            return devices.GetByName(deviceName, cancellationToken);
        }

        public async Task<Device> Create(PortosPrincipal user, Device device, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (device == null) throw new ArgumentNullException(nameof(device));

            // The role is checked before the device is validated, so an unauthorised caller is
            // turned away first.
            user.RequireRole(Roles.DeviceCreate);
            device.ValidateAndThrow();

            try
            {
                // The repository's returned device replaces the argument, so later steps use that
                // instance.
                device = await devices.Create(device, cancellationToken);
            }
            catch (DuplicateKeyException exc)
            {
                // A duplicate key is rethrown as a validation error, and the create event and
                // notification are then skipped.
                throw exc.ToValidationException();
            }

            // The in-process event is raised before the awaited notification, so a failing
            // notification still leaves the device created and the event sent.
            RaiseResourceCreatedEvent(user, device);
            await NotificationService.RaiseResourceCreatedAsync(user, "devices", device, cancellationToken);

            return device;
        }

        public async Task<Device> UpdateOrCreate(PortosPrincipal user, Device device, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (device == null) throw new ArgumentNullException(nameof(device));

            device.ValidateAndThrow();

            // Existence is decided by Name, not by an id; a null or empty name skips the
            // repository call and counts as a new device.
            bool deviceExists = device.Name.IsNotNullNorEmpty() && await devices.ExistsByName(device.Name, cancellationToken);

            // The role depends on that check: an existing name needs DeviceUpdate, and anything
            // else needs DeviceCreate.
            user.RequireRole(deviceExists ? Roles.DeviceUpdate : Roles.DeviceCreate);

            try
            {
                device = await devices.UpdateOrCreate(device, cancellationToken);
            }
            catch (DuplicateKeyException exc)
            {
                throw exc.ToValidationException();
            }

            // The action sent to listeners follows the earlier existence check, not the outcome of
            // the upsert.
            var changeAction = deviceExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

            RaiseResourceChangedEvent(user, changeAction, device);
            await NotificationService.RaiseResourceChangedAsync(user, "devices", changeAction, device, cancellationToken);

            return device;
        }

        public async Task<Device> DeleteByName(PortosPrincipal user, string deviceName, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (deviceName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(deviceName));

            user.RequireRole(Roles.DeviceDelete);

            var device = await devices.DeleteByName(deviceName, cancellationToken);

            // A null from the repository is returned as it is, without any event or notification.
            if (device != null)
            {
                RaiseResourceDeletedEvent(user, device);
                await NotificationService.RaiseResourceDeletedAsync(user, "devices", device, cancellationToken);
            }

            return device;
        }
    }
}
