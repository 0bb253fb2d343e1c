/*
 * Enforces authentication and role rules for reading, creating, updating and deleting users, and
 * maps stored users to UserProfile results. After each successful write it raises an in-process
 * event and then an asynchronous notification. The public Create and UpdateOrCreate validate the
 * incoming context, and both creation paths end in a private Create that validates the built
 * entity, stores it and raises the events. Virtual users are created on demand under a
 * system-admin principal, and UpdateOrCreate refuses to change them. Duplicate-key storage errors
 * reach callers as validation exceptions.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Factories;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Interfaces.Repositories.Queries;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;

namespace CyroRex.Portos.Core.Services
{
    public sealed class UserService : NotificationServiceBase, IUserService
    {
        private readonly IMapper mapper;
        private readonly IUserProfileProvider userProfileProvider;
        private readonly IUserRepository users;


        public UserService(
            IMapper mapper,
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IUserProfileProvider userProfileProvider,
            IUserRepository users)
            : base(eventAggregator, notificationService)
        {
            // Every dependency is required, so a null one fails here at construction rather than
            // on first use.
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));
            this.userProfileProvider = userProfileProvider ?? throw new ArgumentNullException(nameof(userProfileProvider));
            this.users = users ?? throw new ArgumentNullException(nameof(users));
        }

        public IQueryable<UserProfile> GetAll(PortosPrincipal user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Reads check only authentication. No role is needed to list or count users.
            user.RequireAuthentication();

            return users.Select(UserProfile.Create).AsQueryable();
        }

        public async Task<UserProfile[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            var result = await users.GetAll(cancellationToken);
            return result
                .Select(UserProfile.Create)
                .ToArray();
        }

        public async Task<IQueryResult<UserProfile>> GetAll(PortosPrincipal user, UserProfileQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // The mapper translates the API-level query into a repository query. The returned
            // QueryResult pairs the caller's original query with the mapped items and passes the
            // repository's total count through unchanged.
            var repositoryQuery = UserQuery.Create(query, mapper);

            var result = await users.GetAll(repositoryQuery, cancellationToken);

            var items = result.Items.Select(UserProfile.Create).ToArray();

            return new QueryResult<UserProfile>(query, items, result.TotalCount);
        }


        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return users.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, UserProfileQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // The API filter is converted to the repository filter type by an explicit cast before
            // counting.
            return users.Count((UserQueryFilter)filter, cancellationToken);
        }


        /// <summary>
        /// Looks up a virtual user by user name and feature name. If none exists, it builds one
        /// with a single system device that carries the requested roles. Creation calls the private
        /// Create directly, so the context validator and the UserCreate role check of the public
        /// Create are skipped and only the entity's own validation applies.
        /// </summary>
        private async Task<UserProfile> GetOrCreateVirtualUserProfile(GetOrCreateVirtualUserInput input, CancellationToken cancellationToken)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            // This system-admin principal is the one passed with the created event and
            // notification.
            var sysAdminUser = PortosPrincipal.CreateSystemAdmin();

            var user = await users.FindVirtualByUserName(input.UserName, input.FeatureName, cancellationToken).ConfigureAwait(false);
            if (user is null)
            {
                var deviceData = new DeviceCreateContext(Device.System) { Roles = new RoleNames(input.Roles) };
                var device = new UserDevice(new Device(deviceData));
                var devices = new UserDeviceList { device };

                // Name falls back to UserName. For example, input with a null Name and UserName
                // "svc1" creates a user named "svc1".
                var data = new UserCreateUpdateContext
                {
                    IsActive = true,
                    IsVirtual = true,
                    UserName = input.UserName,
                    Name = input.Name ?? input.UserName,
                    FeatureName = input.FeatureName,
                    Devices = devices
                };

                var userToCreate = new User();
                userToCreate.Merge(data);

                return await Create(sysAdminUser, userToCreate, cancellationToken).ConfigureAwait(false);
            }

            // An existing virtual user is returned as found. Its name and roles are not reconciled
            // with the input.
            return UserProfile.Create(user);
        }

        public async Task<PortosPrincipal> GetOrCreateVirtualUser(GetOrCreateVirtualUserInput input, CancellationToken cancellationToken)
        {
            // There is no null check here. A null input throws ArgumentNullException inside
            // GetOrCreateVirtualUserProfile before the profile provider is called.
            var userProfile = await GetOrCreateVirtualUserProfile(input, cancellationToken).ConfigureAwait(false);
            var user = await userProfileProvider.Get(userProfile, "SYSTEM", cancellationToken).ConfigureAwait(false);

            return PortosPrincipal.CreateVirtual(user);
        }


        public async Task<UserProfile> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (id.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireAuthentication();

            return (await users.Get(id, cancellationToken)).IfNotNull(UserProfile.Create);
        }

        public async Task<UserProfile> Create(PortosPrincipal user, UserCreateUpdateContext context, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // The validator receives null for the existing user, the slot that UpdateOrCreate
            // fills with the loaded user. Validation runs before the role check, so a caller
            // without UserCreate who sends invalid input gets a ValidationException.
            var validator = new UserCreateUpdateContextValidator(null, true);
            var validationResult = Validator.Validate(context, validator);
            if (validationResult.HasErrors)
                throw new ValidationException(validationResult, context);

            user.RequireRole(Roles.UserCreate);

            var userToCreate = new User();
            userToCreate.Merge(context);

            return await Create(user, userToCreate, cancellationToken);
        }

        /// <summary>
        /// Shared by the public Create and by virtual-user creation. It validates the entity,
        /// stores it, and builds the profile from the instance the repository returns. It then
        /// raises the event and notification under currentUser. If storage fails, nothing is
        /// raised. If the notification fails, the user is already stored.
        /// </summary>
        private async Task<UserProfile> Create(PortosPrincipal currentUser, User userToCreate, CancellationToken cancellationToken)
        {
            userToCreate.ValidateAndThrow();

            try
            {
                userToCreate = await users.Create(userToCreate, cancellationToken);
            }
            catch (StorageDuplicateKeyException e)
            {
                // A duplicate key is reported to the caller as a validation failure rather than a
                // storage error.
                throw e.ToValidationException();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                // Any other failure is written to the console and rethrown with its original stack
                // trace.
                throw;
            }

            var userProfile = UserProfile.Create(userToCreate);

            RaiseResourceCreatedEvent(currentUser, userProfile);
            await NotificationService.RaiseResourceCreatedAsync(currentUser, userProfile, cancellationToken);

            return userProfile;
        }


        public async Task<UserProfile> UpdateOrCreate(PortosPrincipal user, UserCreateUpdateContext context, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // If Id is empty, or matches no stored user, userToUpdate stays null. The request then
            // goes down the create path, including that path's UserCreate role check.
            User userToUpdate = null;
            if (!string.IsNullOrEmpty(context.Id))
            {
                userToUpdate = await users.Get(context.Id, cancellationToken);
                // The virtual check comes before validation and role checks, so virtual users are
                // refused even when the caller is an admin.
                if (userToUpdate != null && userToUpdate.IsVirtual)
                    throw new InvalidOperationException("Virtuálni používatelia nemôžu byť upravení alebo odstránení.");
            }

            var validator = new UserCreateUpdateContextValidator(userToUpdate, true);
            var validationResult = Validator.Validate(context, validator);
            if (validationResult.HasErrors)
                throw new ValidationException(validationResult, context);

            if (userToUpdate == null)
                return await Create(user, context, cancellationToken);

            user.RequireRole(Roles.UserUpdate);

            // A non-admin may update only their own account and may not rename it: the caller's
            // user name must equal both the stored and the submitted user name. For example,
            // caller "a" editing stored user "a" with context UserName "a" passes, but context
            // UserName "b" throws.
            if (!(user.IsAdmin || (user.Identity.UserName == userToUpdate.UserName && user.Identity.UserName == context.UserName)))
                throw UnauthorizedException.OwnerOrAdminRoleRequired();


            // The context is merged into the loaded entity, and the merged result is validated
            // again before saving.
            userToUpdate.Merge(context);

            userToUpdate.ValidateAndThrow();

            try
            {
                // The instance returned by the repository replaces the local one, so the profile
                // is built from what was stored.
                userToUpdate = await users.UpdateOrCreate(userToUpdate, cancellationToken);
            }
            catch (StorageDuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            var userProfile = UserProfile.Create(userToUpdate);

            // Updates always report the Updated action, because the create case was routed away
            // earlier.
            RaiseResourceChangedEvent(user, ResourceChangeAction.Updated, userProfile);
            await NotificationService.RaiseResourceChangedAsync(user, ResourceChangeAction.Updated, userProfile, cancellationToken);

            return userProfile;
        }


        public async Task<UserProfile> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (id.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            // The role check comes before the lookup, so a caller without UserDelete learns
            // nothing about whether the id exists.
            user.RequireRole(Roles.UserDelete);


            UserProfile userProfile = null;

            var userToDelete = await users.FindNonVirtual(id, cancellationToken);
            // When no user is found, nothing is deleted, no events are raised and null is
            // returned.
            if (userToDelete != null)
            {
                if (userToDelete.IsVirtual)
                    throw new InvalidOperationException("Virtuálni používatelia nemôžu byť upravení alebo odstránení.");

                await users.Delete(userToDelete.Id, cancellationToken);

                // The profile is built from the entity loaded before deletion, and it is also the
                // method's return value.
                userProfile = UserProfile.Create(userToDelete);

                RaiseResourceDeletedEvent(user, userProfile);
                await NotificationService.RaiseResourceDeletedAsync(user, userProfile, cancellationToken);
            }

            return userProfile;
        }
    }
}
