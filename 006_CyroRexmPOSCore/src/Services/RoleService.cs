namespace CyroRex.mPOS.Core.Services
{
    using Data.Exceptions;
    using Data.Querying;
    using Extensions;
    using Interfaces;
    using Interfaces.Events;
    using Interfaces.Repositories;
    using Models;
    using Models.Queries;
    using CyroRex.Common.Extensions;
    using CyroRex.Validation.Extensions;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Models.Security;

    /// <summary>
    ///     Services related to roles.
    /// </summary>
    public class RoleService : NotificationServiceBase, IRoleService
    {
        /// <summary>
        ///     The roles.
        /// </summary>
        private readonly IRoleRepository roles;

        /// <summary>
        ///     Initializes a new instance of the <see cref="RoleService" /> class.
        /// </summary>
        /// <param name="eventAggregator">
        ///     The event aggregator.
        /// </param>
        /// <param name="notificationService">
        ///     The notification service.
        /// </param>
        /// <param name="roleRepository">
        ///     The role repository.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="roleRepository" /> is <b>null</b>.
        /// </exception>
        public RoleService(IEventAggregator eventAggregator, INotificationService notificationService, IRoleRepository roleRepository)
            : base(eventAggregator, notificationService)
        {
            // The repository is required because every operation on the service goes through it.
            roles = roleRepository ?? throw new ArgumentNullException(nameof(roleRepository));
        }

        /// <summary>
        ///     Gets the roles identified by <paramref name="user" />.
        /// </summary>
        /// <param name="user">
        ///     The authenticated user.
        /// </param>
        /// <returns>
        ///     A query for all roles.
        /// </returns>
        public IQueryable<Role> GetAll(PortosPrincipal user)
        {
            // The null check runs before the authentication check, so a missing principal fails
            // with ArgumentNullException rather than an authentication error.
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // This requires authentication only. No role is needed to read roles.
            user.RequireAuthentication();

            // The repository itself is returned as the query. Filtering and execution are left to
            // the caller.
            return roles;
        }

        /// <summary>
        ///     Gets all roles identified by <paramref name="user" />.
        /// </summary>
        /// <param name="user">
        ///     Represents the authenticated user.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task representing an array of roles.
        /// </returns>
        public Task<Role[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // Reading needs authentication only, with no role requirement, the same as every other
            // read method here.
            return roles.GetAll(cancellationToken);
        }

        /// <summary>
        ///     Gets all roles identified by <paramref name="user" />.
        /// </summary>
        /// <param name="user">
        ///     Represents the authenticated user.
        /// </param>
        /// <param name="query">
        ///     The query options.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task representing a query result.
        /// </returns>
        public Task<IQueryResult<Role>> GetAll(PortosPrincipal user, RoleQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return roles.GetAll(query, cancellationToken);
        }

        /// <summary>
        ///     Counts services related to roles.
        /// </summary>
        /// <param name="user">
        ///     The authenticated user.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task representing the number of roles.
        /// </returns>
        /// <exception cref="PrincipalNotAuthenticatedException">
        ///     <c>The <paramref name="user" /></c> is not authenticated.
        /// </exception>
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return roles.Count(cancellationToken);
        }

        /// <summary>
        ///     Counts services related to roles.
        /// </summary>
        /// <param name="user">
        ///     The authenticated user.
        /// </param>
        /// <param name="filter">
        ///     The filter to be used for counting.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <exception cref="PrincipalNotAuthenticatedException">
        ///     <c>The <paramref name="user" /></c> is not authenticated.
        /// </exception>
        public Task<long> Count(PortosPrincipal user, RoleQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return roles.Count(filter, cancellationToken);
        }

        /// <summary>
        ///     Gets the role specified by <paramref name="roleName" />.
        /// </summary>
        /// <param name="user">
        ///     Represents the authenticated user.
        /// </param>
        /// <param name="roleName">
        ///     Name of the role.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task representing the role.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="user" /> is <b>null</b>
        /// </exception>
        /// <exception cref="ArgumentException">
        ///     <paramref name="roleName" /> is null or empty.
        /// </exception>
        /// <exception cref="PrincipalNotAuthenticatedException">
        ///     <c>The <paramref name="user" /></c> is not authenticated.
        /// </exception>
        public Task<Role> GetByName(PortosPrincipal user, string roleName, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The name is checked before authentication. An empty name therefore fails with
            // ArgumentException even when the principal is not authenticated.
            if (roleName.IsNullOrEmpty())
                throw new ArgumentException(Resources.ValidationMessages.NotEmpty, nameof(roleName));

            user.RequireAuthentication();

            // The result may be null when no role has that name. That outcome is left to the
            // repository and the caller.
            return roles.GetByName(roleName, cancellationToken);
        }

        /// <summary>
        ///     Creates the provided <paramref name="role" />.
        /// </summary>
        /// <param name="user">
        ///     Represent the authenticated user.
        /// </param>
        /// <param name="role">
        ///     The new role.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task awaiting completion of the call.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="user" /> or <paramref name="role" /> is <b>null</b>
        /// </exception>
        /// <exception cref="ValidationException">
        ///     <paramref name="role" /> is not valid.
        /// </exception>
        /// <exception cref="ValidationException">
        ///     <paramref name="role" /> already exists.
        /// </exception>
        /// <exception cref="PrincipalNotAuthenticatedException">
        ///     <c>The <paramref name="user" /></c> is not authenticated.
        /// </exception>
        /// <exception cref="PrincipalUnauthorizedException">
        ///     <c>The <paramref name="user" /></c> does not have the necessary privilege for the operation.
        /// </exception>
        public async Task<Role> Create(PortosPrincipal user, Role role, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (role == null)
                throw new ArgumentNullException(nameof(role));

            // Permission is checked before validation, so a caller without RoleCreate learns
            // nothing about why the role would be invalid.
            user.RequireRole(Roles.RoleCreate);

            // Validation runs before the repository call, so an invalid role is never written.
            role.ValidateAndThrow();

            try
            {
                // The variable is reassigned to the instance the repository returns. The events
                // and the return value use the stored version, not the one passed in.
                role = await roles.Create(role, cancellationToken);
            }
            catch (DuplicateKeyException e)
            {
                // A duplicate key is reported as a validation error, the same kind of error
                // invalid input produces.
                throw e.ToValidationException();
            }

            // Events are raised only after a successful write. A duplicate or a validation failure
            // raises nothing.
            RaiseResourceCreatedEvent(user, role);

            // The notification is sent after the local event and is awaited before the method
            // returns.
            await NotificationService.RaiseResourceCreatedAsync(user, "roles", role, cancellationToken);

            return role;
        }

        /// <summary>
        ///     Updates the or creates the provided <paramref name="role" />.
        /// </summary>
        /// <param name="user">
        ///     Represent the authenticated user.
        /// </param>
        /// <param name="role">
        ///     The new role.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task representing the saved role.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="user" /> or <paramref name="role" /> is <b>null</b>
        /// </exception>
        /// <exception cref="ValidationException">
        ///     <paramref name="role" /> is not valid.
        /// </exception>
        /// <exception cref="ValidationException">
        ///     <paramref name="role" /> already exists.
        /// </exception>
        /// <exception cref="PrincipalNotAuthenticatedException">
        ///     <c>The <paramref name="user" /></c> is not authenticated.
        /// </exception>
        /// <exception cref="PrincipalUnauthorizedException">
        ///     <c>The <paramref name="user" /></c> does not have the necessary privilege for the operation.
        /// </exception>
        public async Task<Role> UpdateOrCreate(PortosPrincipal user, Role role, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (role == null)
                throw new ArgumentNullException(nameof(role));

            // Validation here runs before the permission check, the reverse of the order used in
            // Create.
            role.ValidateAndThrow();

            // Whether a role with this name already exists decides which permission is required:
            // RoleEdit for an existing name, RoleCreate for a new one.
            var roleExists = await roles.ExistsByName(role.Name, cancellationToken);
            var requiredRole = roleExists ? Roles.RoleUpdate : Roles.RoleCreate;

            user.RequireRole(requiredRole);

            try
            {
                // The variable is reassigned to the instance the repository returns, so the events
                // carry the stored role.
                role = await roles.UpdateOrCreate(role, cancellationToken);
            }
            catch (DuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            // The action reported comes from the existence check made before the write, so it
            // reads Updated or Created from the state seen at that point.
            var resourceChangeAction = roleExists ? Events.ResourceChangeAction.Updated : Events.ResourceChangeAction.Created;
            RaiseResourceChangedEvent(user, resourceChangeAction, role);

            await NotificationService.RaiseResourceChangedAsync(user, "roles", resourceChangeAction, role, cancellationToken);

            return role;
        }

        /// <summary>
        ///     Deletes <paramref name="roleName" />.
        /// </summary>
        /// <param name="user">
        ///     Represents the authenticated user.
        /// </param>
        /// <param name="roleName">
        ///     Name of the role.
        /// </param>
        /// <param name="cancellationToken">
        ///     The cancellation token.
        /// </param>
        /// <returns>
        ///     A task representing the deleted role, or <b>null</b> if role could not be found.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="user" /> is <b>null</b>
        /// </exception>
        /// <exception cref="ArgumentException">
        ///     <paramref name="roleName" /> is null or empty.
        /// </exception>
        /// <exception cref="PrincipalNotAuthenticatedException">
        ///     <c>The <paramref name="user" /></c> is not authenticated.
        /// </exception>
        /// <exception cref="PrincipalUnauthorizedException">
        ///     <c>The <paramref name="user" /></c> does not have the necessary privilege for the operation.
        /// </exception>
        public async Task<Role> DeleteByName(PortosPrincipal user, string roleName, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The name is checked before the permission check, so an empty name fails with
            // ArgumentException regardless of the caller's roles.
            if (string.IsNullOrEmpty(roleName))
                throw new ArgumentException(Resources.ValidationMessages.NotEmpty, nameof(roleName));

            // Deleting needs only RoleDelete. Authentication is required by that same check.
            user.RequireRole(Roles.RoleDelete);

            var role = await roles.DeleteByName(roleName, cancellationToken);

            // A name that matched no role returns null and raises no event or notification.
            if (role != null)
            {
                RaiseResourceDeletedEvent(user, role);

                await NotificationService.RaiseResourceDeletedAsync(user, "roles", role, cancellationToken);
            }

            // The deleted role is returned, or null when nothing was deleted.
            return role;
        }
    }
}
