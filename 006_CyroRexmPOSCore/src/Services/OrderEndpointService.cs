/*
 * Guards read, create, update-or-create and delete operations on order endpoints, which are keyed
 * by name, and forwards them to the order endpoint repository. Reads need only an authenticated
 * principal, while each write needs a role chosen for that operation. Each successful write is
 * reported twice, in this order: first a ResourceChangedEvent is published through the base
 * class's event aggregator, then a notification tagged with the "orderEndpoints" resource name is
 * awaited. Duplicate-key failures from the repository are rethrown as validation exceptions, so
 * callers see them as input errors.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Validation;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Events;
using CyroRex.Validation.Extensions;

namespace CyroRex.mPOS.Core.Services
{
	public class OrderEndpointService : NotificationServiceBase, IOrderEndpointService
	{
		private readonly IOrderEndpointRepository orderEndpoints;

		public OrderEndpointService(IEventAggregator eventAggregator, INotificationService notificationService, IOrderEndpointRepository orderEndpoints) : base(eventAggregator, notificationService)
		{
			this.orderEndpoints = orderEndpoints ?? throw new ArgumentNullException(nameof(orderEndpoints));
		}

		/// <summary>
		/// Returns the repository itself as the queryable, so callers compose and run queries
		/// later. The authentication check happens only when this method is called, not when the
		/// query is enumerated.
		/// </summary>
		public IQueryable<OrderEndpoint> GetAll(PortosPrincipal user)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return orderEndpoints;
		}

		public Task<OrderEndpoint[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return orderEndpoints.GetAll(cancellationToken);
		}

		public Task<IQueryResult<OrderEndpoint>> GetAll(PortosPrincipal user, OrderEndpointQuery query, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return orderEndpoints.GetAll(query, cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return orderEndpoints.Count(cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, OrderEndpointQueryFilter filter, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));

			user.RequireAuthentication();

			return orderEndpoints.Count(filter, cancellationToken);
		}

		public Task<OrderEndpoint> GetByName(PortosPrincipal user, string orderEndpointName, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			// A null or empty name is rejected before authentication is checked, so such calls
			// fail with ArgumentException whatever the principal.
			if (orderEndpointName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(orderEndpointName));

			user.RequireAuthentication();

			return orderEndpoints.GetByName(orderEndpointName, cancellationToken);
		}

		public async Task<OrderEndpoint> Create(PortosPrincipal user, OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (orderEndpoint == null) throw new ArgumentNullException(nameof(orderEndpoint));

			// The role check runs before validation, so a caller without the role gets the role
			// failure even when the endpoint is also invalid.
			user.RequireRole(Roles.OrderEndpointCreate);

			orderEndpoint.ValidateAndThrow();

			try
			{
				orderEndpoint = await orderEndpoints.Create(orderEndpoint, cancellationToken);
			}
			catch (DuplicateKeyException e)
			{
				throw e.ToValidationException();
			}

			RaiseResourceCreatedEvent(user, orderEndpoint);
			await NotificationService.RaiseResourceCreatedAsync(user, "orderEndpoints", orderEndpoint, cancellationToken);

			return orderEndpoint;
		}

		public async Task<OrderEndpoint> UpdateOrCreate(PortosPrincipal user, OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (orderEndpoint == null) throw new ArgumentNullException(nameof(orderEndpoint));

			orderEndpoint.ValidateAndThrow();

			bool orderEndpointExists;

			try
			{
				// The required role depends on whether the name already exists, and with a null or
				// empty name the lookup is skipped so the Create role applies. For example, an
				// endpoint named "Bar" that is already stored needs OrderEndpointUpdate and is
				// later reported as Updated, while a new one needs OrderEndpointCreate and is
				// reported as Created.
				orderEndpointExists = orderEndpoint.Name.IsNotNullNorEmpty() && await orderEndpoints.ExistsByName(orderEndpoint.Name, cancellationToken);

				Roles role = orderEndpointExists ? Roles.OrderEndpointUpdate : Roles.OrderEndpointCreate;

				user.RequireRole(role);

				orderEndpoint = await orderEndpoints.UpdateOrCreate(orderEndpoint, cancellationToken);
			}
			catch (DuplicateKeyException e)
			{
				throw e.ToValidationException();
			}

			// Reuses the existence result taken before the write, so the reported action matches
			// the role that was checked.
			ResourceChangeAction action = orderEndpointExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

			RaiseResourceChangedEvent(user, action, orderEndpoint);
			await NotificationService.RaiseResourceChangedAsync(user, "orderEndpoints", action, orderEndpoint, cancellationToken);

			return orderEndpoint;
		}

		public async Task<OrderEndpoint> DeleteByName(PortosPrincipal user, string orderEndpointName, CancellationToken cancellationToken)
		{
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (orderEndpointName.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(orderEndpointName));

			user.RequireRole(Roles.OrderEndpointDelete);

			var orderEndpoint = await orderEndpoints.DeleteByName(orderEndpointName, cancellationToken);

			// A null result means nothing was deleted under that name. In that case no event or
			// notification is raised, and null is returned to the caller.
			if (orderEndpoint != null)
			{
				RaiseResourceDeletedEvent(user, orderEndpoint);
				await NotificationService.RaiseResourceDeletedAsync(user, "orderEndpoints", orderEndpoint, cancellationToken);
			}

			return orderEndpoint;
		}
	}
}
