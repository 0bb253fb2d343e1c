/*
 * Serves user accounts as UserProfile values to signed-in principals, and guards create,
 * update-or-create and delete behind roles. Each operation rejects a null principal and checks
 * authentication or a role before it calls the user repository. Each User the repository returns
 * is turned into a UserProfile before it leaves the service. Writes validate the incoming context,
 * merge it into a User model, validate that model, and turn a duplicate-key exception from the
 * repository into a validation exception. After a successful write, the service raises an
 * in-process event through the base class and then awaits the notification service with the
 * "users" resource name.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using CyroRex.Common.Extensions;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Interfaces.Repositories.Queries;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;

namespace CyroRex.mPOS.Core.Services
{
    public sealed class UserService : NotificationServiceBase, IUserService
    {
        /// <summary>
        /// Used only to translate a UserProfileQuery into the repository's UserQuery.
        /// </summary>
        private readonly IMapper mapper;
        private readonly IUserRepository users;

        public UserService(IMapper mapper, IEventAggregator eventAggregator, INotificationService notificationService, IUserRepository users) : base(eventAggregator, notificationService)
        {
            this.mapper = mapper ?? throw new ArgumentNullException(nameof(mapper));

            this.users = users ?? throw new ArgumentNullException(nameof(users));
        }

        public IQueryable<UserProfile> GetAll(PortosPrincipal user)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            // Each repository item is projected through UserProfile.Create, and AsQueryable wraps
            // the projected sequence so callers can keep composing LINQ over profiles.
            return users.Select(UserProfile.Create).AsQueryable();
        }

        public async Task<UserProfile[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return (await users.GetAll(cancellationToken))
                .Select(UserProfile.Create)
                .ToArray();
        }

        public async Task<IQueryResult<UserProfile>> GetAll(PortosPrincipal user, UserProfileQuery query, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            var repositoryQuery = UserQuery.Create(query, mapper);

            var result = await users.GetAll(repositoryQuery, cancellationToken);

            // The caller's query is cast so the result carries its options back, while TotalCount
            // comes from the repository result rather than from the number of converted items.
            return new QueryResult<UserProfile>((IQueryOptions<UserProfile>)query, result.Items.Select(UserProfile.Create).ToArray(), result.TotalCount);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return users.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, UserProfileQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            // The profile filter is cast to the repository's filter type before counting.
            return users.Count((UserQueryFilter)filter, cancellationToken);
        }

        public async Task<UserProfile> GetByUserName(PortosPrincipal user, string userName, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // A null or empty name is rejected before authentication is checked.
            if (userName.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(userName));
            }

            user.RequireAuthentication();

            // The IfNotNull guard keeps a name the repository does not find from reaching
            // UserProfile.Create.
            return (await users.GetByUserName(userName, cancellationToken)).IfNotNull(u => UserProfile.Create(u));
        }

        public async Task<UserProfile> Create(PortosPrincipal user, UserCreateUpdateContext context, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            // The context is validated before the role check, so malformed input reports
            // validation errors even for a caller who lacks UserCreate.
            var validation = Validator.Validate(context, new UserCreateUpdateContextValidator());

            if (validation.HasErrors)
            {
                throw new ValidationException(validation, context);
            }

            user.RequireRole(Roles.UserCreate);

            User model = new User();

            // The context is copied onto a fresh model, and that merged model is validated again
            // on its own rules.
            model.Merge(context);

            model.ValidateAndThrow();

            try
            {
                // The model is reassigned to what the repository returns, so the profile reflects
                // the stored record.
                model = await users.Create(model, cancellationToken);
            }
            catch (DuplicateKeyException ex)
            {
                // A duplicate-key failure reaches the caller as a validation error instead of a
                // data exception.
                throw ex.ToValidationException();
            }

            var profile = UserProfile.Create(model);

            // The local event fires before the awaited notification, so if the notification
            // throws, the user is already stored and the event already raised.
            RaiseResourceCreatedEvent(user, profile);

            await NotificationService.RaiseResourceCreatedAsync(user, "users", profile, cancellationToken);

            return profile;
        }

        public async Task<UserProfile> UpdateOrCreate(PortosPrincipal user, UserCreateUpdateContext context, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var validation = Validator.Validate(context, new UserCreateUpdateContextValidator());

            if (validation.HasErrors)
            {
                throw new ValidationException(validation, context);
            }

            // Existence is decided by the user name carried in the context.
            User model = await users.GetByUserName(context.UserName, cancellationToken);

            bool userExists = model != null;

            // create user when not exists
            if (model == null)
            {
                // A missing user is handed to Create, which validates the context again, requires
                // UserCreate and raises a created event.
                return await this.Create(user, context, cancellationToken);
            }

            // requires admin role or owner when update user
            Roles roles = userExists ? Roles.UserUpdate : Roles.UserCreate;
            // Only an existing user reaches this point, so the role demanded here is UserUpdate.
            user.RequireRole(roles);

            // A non-admin may only update their own account. For example, principal clerk1
            // updating clerk1 passes, but updating clerk2 throws.
            if (!user.IsAdmin && user.Identity.UserName != context.UserName)
            {
                throw Core.Exceptions.UnauthorizedException.OwnerOrAdminRoleRequired();
            }

            model.Merge(context);

            model.ValidateAndThrow();

            try
            {
                model = await users.UpdateOrCreate(model, cancellationToken);
            }
            catch (DuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }

            var action = userExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;
            var profile = UserProfile.Create(model);

            RaiseResourceChangedEvent(user, action, profile);

            await NotificationService.RaiseResourceChangedAsync(user, "users", action, profile, cancellationToken);

            return profile;
        }

        /// <summary>
        /// The user name is checked before the principal, so an empty name fails first even when
        /// the principal is null.
        /// </summary>
        public async Task<UserProfile> DeleteByUserName(PortosPrincipal user, string userName, CancellationToken cancellationToken)
        {
            if (userName.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(userName));
            }

            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // Deletion needs only the UserDelete role; there is no owner check.
            user.RequireRole(Roles.UserDelete);

            UserProfile profile = null;
            // The repository returns the removed user, or null when no user has that name.
            User model = await users.DeleteByUserName(userName, cancellationToken);

            // raise delete event when exists
            if (model != null)
            {
                profile = UserProfile.Create(model);

                RaiseResourceDeletedEvent(user, profile);

                await NotificationService.RaiseResourceDeletedAsync(user, "users", profile, cancellationToken);
            }

            return profile;
        }
    }
}
