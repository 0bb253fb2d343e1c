/*
 * Exposes stock transfer numbering records from a repository, with a user check on each call and
 * extra steps around writes. Every public method first rejects a null user. Reads then check only
 * authentication, while Create, UpdateOrCreate and Delete each check a specific role. Writes
 * follow one order: validate the entity, check the role, call the repository, turn a duplicate-key
 * storage error into a validation error, then raise an in-process event and await a notification.
 * No event is raised when a write throws or when Delete removes nothing.
 */
using System;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Portos.Core.Events;
using CyroRex.Validation;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Common.Extensions;

namespace CyroRex.Portos.Core.Services
{
	/// <summary>
	/// Provides methods to manage stock transfer numberings in Portos.
	/// </summary>
	public sealed class StockTransferNumberingService : NotificationServiceBase, IStockTransferNumberingService
	{
		/// <summary>
		/// Backing store for all reads and writes; GetAll(user) hands it out directly as an
		/// IQueryable.
		/// </summary>
		private readonly IStockTransferNumberingRepository stockTransferNumberings;

		public StockTransferNumberingService(
			IEventAggregator eventAggregator,
			INotificationService notificationService,
			IStockTransferNumberingRepository stockTransferNumberings) : base(eventAggregator, notificationService)
		{
			// A missing repository fails at construction rather than on first use.
			this.stockTransferNumberings = stockTransferNumberings ?? throw new ArgumentNullException(nameof(stockTransferNumberings));
		}

		public IQueryable<StockTransferNumbering> GetAll(PortosPrincipal user)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			// The authentication check runs once, when this method is called. The returned query
			// runs later, whenever the caller enumerates it, and is not checked again.
			return stockTransferNumberings;
		}

		public Task<StockTransferNumbering[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			return stockTransferNumberings.GetAll(cancellationToken);
		}

		public Task<IQueryResult<StockTransferNumbering>> GetAll(PortosPrincipal user, StockTransferNumberingQuery query, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			return stockTransferNumberings.GetAll(query, cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			return stockTransferNumberings.Count(cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, StockTransferNumberingQueryFilter filter, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			return stockTransferNumberings.Count(filter, cancellationToken);
		}

		public Task<StockTransferNumbering> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			// The empty-id check comes before the authentication check, so a bad argument surfaces
			// as ArgumentException even for an unauthenticated user.
			if (id.IsNullOrEmpty())
			{
				throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));
			}

			user.RequireAuthentication();
			return stockTransferNumberings.Get(id, cancellationToken);
		}

		public Task<StockTransferNumbering> Get(PortosPrincipal user, StockTransferType type, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			// Looks up by transfer type rather than by id; whatever the repository returns for a
			// type with no numbering is passed through unchanged.
			return stockTransferNumberings.GetByType(type, cancellationToken);
		}

		public async Task<StockTransferNumbering> Create(PortosPrincipal user, StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			if (stockTransferNumbering == null)
			{
				throw new ArgumentNullException(nameof(stockTransferNumbering));
			}

			// Validation runs before the role check, so an invalid entity is rejected with a
			// validation error whatever roles the caller has.
			stockTransferNumbering.ValidateAndThrow();
			user.RequireRole(Roles.StockTransferNumberingCreate);
			try
			{
				stockTransferNumbering = await stockTransferNumberings.Create(stockTransferNumbering, cancellationToken);
			}
			catch (StorageDuplicateKeyException ex)
			{
				// A duplicate key reaches callers as a validation problem, and no event is raised
				// because the method leaves here.
				throw ex.ToValidationException();
			}
			
			// The instance returned by the repository, not the input, is what the events carry and
			// what the method returns.
			RaiseResourceCreatedEvent(user, stockTransferNumbering);
			await NotificationService.RaiseResourceCreatedAsync(user, stockTransferNumbering, cancellationToken);
			return stockTransferNumbering;
		}

		public async Task<StockTransferNumbering> UpdateOrCreate(PortosPrincipal user, StockTransferNumbering stockTransferNumbering, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			if (stockTransferNumbering == null)
			{
				throw new ArgumentNullException(nameof(stockTransferNumbering));
			}

			stockTransferNumbering.ValidateAndThrow();
			// The existence query runs only when an id is set. For example, an empty Id
			// short-circuits to false, so the Create role is required and a Created action is
			// reported.
			bool stockTransferNumberingExists = stockTransferNumbering.Id.IsNotNullNorEmpty()
				&& await stockTransferNumberings.Exists(stockTransferNumbering.Id, cancellationToken);
			user.RequireRole(stockTransferNumberingExists ? Roles.StockTransferNumberingUpdate : Roles.StockTransferNumberingCreate);
			try
			{
				stockTransferNumbering = await stockTransferNumberings.UpdateOrCreate(stockTransferNumbering, cancellationToken);
			}
			catch (StorageDuplicateKeyException ex)
			{
				throw ex.ToValidationException();
			}

			// The action comes from the check made before saving, so it matches the role that was
			// demanded.
			ResourceChangeAction action = stockTransferNumberingExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;
			RaiseResourceChangedEvent(user, action, stockTransferNumbering);
			await NotificationService.RaiseResourceChangedAsync(user, action, stockTransferNumbering, cancellationToken);
			return stockTransferNumbering;
		}

		public async Task<StockTransferNumbering> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			if (id.IsNullOrEmpty())
			{
				throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));
			}

			user.RequireRole(Roles.StockTransferNumberingDelete);
			StockTransferNumbering deletedNumbering = await stockTransferNumberings.Delete(id, cancellationToken);
			// A null result means nothing was deleted; no events are raised and null is returned.
			if (deletedNumbering != null)
			{
				RaiseResourceDeletedEvent(user, deletedNumbering);
				await NotificationService.RaiseResourceDeletedAsync(user, deletedNumbering, cancellationToken);
			}

			return deletedNumbering;
		}
	}
}
