/*
 * Gives callers with a PortosPrincipal access to order endpoints, checking access before each
 * repository call and announcing each successful write. Reads and counts need only an
 * authenticated user. Create, update-or-create and delete each need a role, and update-or-create
 * picks that role by whether the name already exists. After a write succeeds, the change is first
 * published in-process through the base class's event aggregator, then sent through the
 * notification service, in that order. A duplicate-key storage failure becomes a validation
 * exception and ends the call before either announcement.
 */
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Data.Storage.Exceptions;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Resources;

using static CyroRex.Portos.Core.Extensions.INotificationServiceExtensions;

namespace CyroRex.Portos.Core.Services
{
    public class OrderEndpointService : NotificationServiceBase, IOrderEndpointService
    {
        private readonly IOrderEndpointRepository orderEndpoints;

        public OrderEndpointService(IEventAggregator eventAggregator,
                                    Interfaces.INotificationService notificationService,
                                    IOrderEndpointRepository orderEndpoints)
                                    : base(eventAggregator, notificationService)
        {
            this.orderEndpoints = orderEndpoints ?? throw new ArgumentNullException(nameof(orderEndpoints));
        }

        /// <summary>
        /// Hands out the repository itself as the query source. Authentication is checked once,
        /// here, and not again when the caller later composes or enumerates the query.
        /// </summary>
        public IQueryable<OrderEndpoint> GetAll(PortosPrincipal user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return orderEndpoints;
        }

        /// <summary>
        /// This method is not async, so a null user or a failed authentication throws straight to
        /// the caller instead of surfacing through the returned task. The same holds for the other
        /// non-async reads and counts.
        /// </summary>
        public Task<OrderEndpoint[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return orderEndpoints.GetAll(cancellationToken);
        }

        public Task<IQueryResult<OrderEndpoint>> GetAll(PortosPrincipal user, OrderEndpointQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return orderEndpoints.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return orderEndpoints.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, OrderEndpointQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return orderEndpoints.Count(filter, cancellationToken);
        }

        public Task<OrderEndpoint> GetByName(PortosPrincipal user, string orderEndpointName, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // A null or empty name is rejected before authentication is checked. An anonymous call
            // with an empty name therefore gets ArgumentException rather than the authentication
            // failure.
            if (orderEndpointName.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(orderEndpointName));
            }

            user.RequireAuthentication();

            return orderEndpoints.GetByName(orderEndpointName, cancellationToken);
        }

        public async Task<OrderEndpoint> Create(PortosPrincipal user, OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (orderEndpoint == null)
            {
                throw new ArgumentNullException(nameof(orderEndpoint));
            }

            // The role is checked before validation, so a caller without the role fails here even
            // when the input is also invalid.
            user.RequireRole(Roles.OrderEndpointCreate);

            orderEndpoint.ValidateAndThrow();

            try
            {
                // The instance returned by the repository replaces the argument, so the events and
                // the return value carry what storage produced.
                orderEndpoint = await orderEndpoints.Create(orderEndpoint, cancellationToken);
            }
            catch (StorageDuplicateKeyException dkex)
            {
                throw dkex.ToValidationException();
            }

            // Reached only when storage succeeded. The in-process event is published before the
            // notification service call is awaited.
            RaiseResourceCreatedEvent(user, orderEndpoint);

            await NotificationService.RaiseResourceCreatedAsync(user, orderEndpoint, cancellationToken);

            return orderEndpoint;
        }

        public async Task<OrderEndpoint> UpdateOrCreate(PortosPrincipal user, OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (orderEndpoint == null)
            {
                throw new ArgumentNullException(nameof(orderEndpoint));
            }

            orderEndpoint.ValidateAndThrow();

            bool orderEndpointExists;
            ResourceChangeAction resourceChange;

            try
            {
                // A null or empty name short-circuits to false without querying storage, so the
                // endpoint is treated as new and needs the create role. For example, a name that
                // is not yet stored gives orderEndpointExists false, requiredRole
                // OrderEndpointCreate, and later ResourceChangeAction.Created.
                orderEndpointExists = orderEndpoint.Name.IsNotNullNorEmpty() && await orderEndpoints.ExistsByName(orderEndpoint.Name, cancellationToken);

                var requiredRole = orderEndpointExists ? Roles.OrderEndpointUpdate : Roles.OrderEndpointCreate;
                // Unlike in Create, validation runs before the role check here, because the
                // required role depends on the existence lookup.
                user.RequireRole(requiredRole);

                orderEndpoint = await orderEndpoints.UpdateOrCreate(orderEndpoint, cancellationToken);
            }
            catch (StorageDuplicateKeyException dkex)
            {
                throw dkex.ToValidationException();
            }

            // The action comes from the lookup made before the write, not from anything the
            // repository returns.
            resourceChange = orderEndpointExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

            RaiseResourceChangedEvent(user, resourceChange, orderEndpoint);

            await NotificationService.RaiseResourceChangedAsync(user, resourceChange, orderEndpoint, cancellationToken);

            return orderEndpoint;
        }

        public async Task<OrderEndpoint> DeleteByName(PortosPrincipal user, string orderEndpointName, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (orderEndpointName.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(orderEndpointName));
            }

            user.RequireRole(Roles.OrderEndpointDelete);

            var orderEndpoint = await orderEndpoints.DeleteByName(orderEndpointName, cancellationToken);

            // When the repository returns null, no events are raised and null goes back to the
            // caller.
            if (orderEndpoint != null)
            {
                RaiseResourceDeletedEvent(user, orderEndpoint);

                await NotificationService.RaiseResourceDeletedAsync(user, orderEndpoint, cancellationToken);
            }

            return orderEndpoint;
        }
    }
}
