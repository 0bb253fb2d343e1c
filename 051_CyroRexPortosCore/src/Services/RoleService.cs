/*
 * Exposes role reads and writes to a signed-in user. Every call first checks its arguments and the
 * user's access, then delegates to the role repository. Reads only require authentication. Create,
 * update and delete each require their own permission role. Successful writes raise a local
 * resource event and then an asynchronous notification. A duplicate key from storage is turned
 * into a validation error.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;

namespace CyroRex.Portos.Core.Services
{
    public class RoleService : NotificationServiceBase, IRoleService
    {
        private readonly IRoleRepository roles;

        public RoleService(
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IRoleRepository roleRepository)
            : base(eventAggregator, notificationService)
        {
            roles = roleRepository ?? throw new ArgumentNullException(nameof(roleRepository));
        }

        /// <summary>
        /// Returns the repository itself as the query source, so the caller composes the filtering
        /// and no data is read in this method.
        /// </summary>
        public IQueryable<Role> GetAll(PortosPrincipal user)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // Authentication is checked only after the null check, so a null user fails with
            // ArgumentNullException.
            user.RequireAuthentication();
            return roles;
        }

        public Task<Role[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();
            return roles.GetAll(cancellationToken);
        }

        public Task<IQueryResult<Role>> GetAll(PortosPrincipal user, RoleQuery query, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();
            return roles.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();
            return roles.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, RoleQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();
            return roles.Count(filter, cancellationToken);
        }

        public Task<Role> GetByName(PortosPrincipal user, string roleName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // A null or empty name is rejected before authentication is checked.
            if (roleName.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(roleName));
            }

            user.RequireAuthentication();
            return roles.GetByName(roleName, cancellationToken);
        }

        public async Task<Role> Create(PortosPrincipal user, Role role, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (role is null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            // The permission check runs before validation, so an unauthorized user gets an access
            // failure rather than validation errors.
            user.RequireRole(Roles.RoleCreate);
            // Validation runs before storage, so an invalid role never reaches the repository.
            role.ValidateAndThrow();

            try
            {
                role = await roles.Create(role, cancellationToken);
            }
            catch (StorageDuplicateKeyException ex)
            {
                // A duplicate key from storage, such as an existing name, is reported as a
                // validation error rather than a storage error.
                throw ex.ToValidationException();
            }

            // Events are raised only after storage succeeds, carrying the role returned by the
            // repository. The local event comes before the awaited notification.
            RaiseResourceCreatedEvent(user, role);
            await NotificationService.RaiseResourceCreatedAsync(user, role, cancellationToken);

            return role;
        }

        public async Task<Role> UpdateOrCreate(PortosPrincipal user, Role role, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (role is null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            // Here validation comes first because the existence lookup below needs a valid name.
            role.ValidateAndThrow();
            // The existence lookup picks both the permission the user needs and the action
            // reported afterwards. For an existing name the user needs RoleUpdate and the action
            // is Updated; for a new name the user needs RoleCreate and the action is Created.
            bool roleExists = await roles.ExistsByName(role.Name, cancellationToken);
            var requiredRole = roleExists ? Roles.RoleUpdate : Roles.RoleCreate;

            user.RequireRole(requiredRole);

            try
            {
                role = await roles.UpdateOrCreate(role, cancellationToken);
            }
            catch (StorageDuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }

            var changeAction = roleExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;
            RaiseResourceChangedEvent(user, changeAction, role);
            await NotificationService.RaiseResourceChangedAsync(user, changeAction, role, cancellationToken);

            return role;
        }

        public async Task<Role> DeleteByName(PortosPrincipal user, string roleName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (string.IsNullOrEmpty(roleName))
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(roleName));
            }

            user.RequireRole(Roles.RoleDelete);
            // The repository returns the deleted role, or null when no role had that name.
            var role = await roles.DeleteByName(roleName, cancellationToken);

            // When nothing was deleted, no event or notification is raised and null is returned to
            // the caller.
            if (role != null)
            {
                RaiseResourceDeletedEvent(user, role);
                await NotificationService.RaiseResourceDeletedAsync(user, role, cancellationToken);
            }

            return role;
        }
    }
}
