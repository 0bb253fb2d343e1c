/*
 * Manages stock transfers so that stored stock quantities stay in step with each saved or deleted
 * transfer. Reads check only that the user is authenticated. Create and UpdateOrCreate both run
 * SaveInternal and differ only in the repository method passed as a delegate. A save locks the
 * transfer id when one is set, builds a delta between the stored and incoming transfer, authorizes
 * the user on it, fills in a missing document number, applies the delta to stock quantities, then
 * saves, undoing the quantity change if the save throws. Delete locks, applies a delta from the
 * stored transfer to nothing, then removes it. Changed Plu records and the transfer are announced
 * through in-process events and notifications.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using Microsoft.Extensions.Logging;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Portos.Core.Events;
using CyroRex.Validation;
using CyroRex.Common.Extensions;

namespace CyroRex.Portos.Core.Services
{
	/// <summary>
	/// Provides methods to manage stock transfers in Portos.
	/// </summary>
	public class StockTransferService : NotificationServiceBase, IStockTransferService
	{
		/// <summary>
		/// Matches the repository's Create and UpdateOrCreate, so SaveInternal can run the same
		/// locking, quantity and event steps around either one.
		/// </summary>
		private delegate Task<StockTransfer> SaveStockTransferDelegate(StockTransfer stockTransfer, CancellationToken cancellationToken);

		private readonly IStockTransferRepository stockTransfers;
		/// <summary>
		/// Serializes work on one transfer id, so two saves or deletes of the same transfer cannot
		/// both read the same stored state and apply quantity changes from it.
		/// </summary>
		private readonly IResourceLocker resourceLocker;
		/// <summary>
		/// Supplies a document number when the incoming transfer has none.
		/// </summary>
		private readonly IStockTransferDocumentNumberFactory stockTransferDocumentNumberFactory;
		/// <summary>
		/// Turns a delta into quantity changes and reports which Plu records changed.
		/// </summary>
		private readonly IStockQuantityUpdateService stockQuantityUpdateService;

		public StockTransferService(
			IEventAggregator eventAggregator,
			INotificationService notificationService,
			IStockTransferRepository stockTransfers,
			IResourceLocker resourceLocker,
			IStockTransferDocumentNumberFactory stockTransferDocumentNumberFactory,
			IStockQuantityUpdateService stockQuantityUpdateService) : base(eventAggregator, notificationService)
		{
			this.stockTransfers = stockTransfers ?? throw new ArgumentNullException(nameof(stockTransfers));
			this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
			this.stockTransferDocumentNumberFactory = stockTransferDocumentNumberFactory ?? throw new ArgumentNullException(nameof(stockTransferDocumentNumberFactory));
			this.stockQuantityUpdateService = stockQuantityUpdateService ?? throw new ArgumentNullException(nameof(stockQuantityUpdateService));
		}

		public IQueryable<StockTransfer> GetAll(PortosPrincipal user)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			return stockTransfers;
		}

		public Task<StockTransfer[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			return stockTransfers.GetAll(cancellationToken);
		}

		public async Task<IQueryResult<StockTransfer>> GetAll(PortosPrincipal user, StockTransferQuery query, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			return await stockTransfers.GetAll(query, cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			return stockTransfers.Count(cancellationToken);
		}

		public Task<long> Count(PortosPrincipal user, StockTransferQueryFilter filter, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			user.RequireAuthentication();
			return stockTransfers.Count(filter, cancellationToken);
		}

		public Task<StockTransfer> Get(PortosPrincipal user, string stockTransferId, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			if (stockTransferId.IsNullOrEmpty())
			{
				throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockTransferId));
			}

			user.RequireAuthentication();
			return stockTransfers.Get(stockTransferId, cancellationToken);
		}

		public Task<StockTransfer> Create(PortosPrincipal user, StockTransfer stockTransfer, CancellationToken cancellationToken)
		{
			return SaveInternal(user, stockTransfer, stockTransfers.Create, cancellationToken);
		}

		public Task<StockTransfer> UpdateOrCreate(PortosPrincipal user, StockTransfer stockTransfer, CancellationToken cancellationToken)
		{
			return SaveInternal(user, stockTransfer, stockTransfers.UpdateOrCreate, cancellationToken);
		}

		private async Task<StockTransfer> SaveInternal(PortosPrincipal user, StockTransfer stockTransfer, SaveStockTransferDelegate saveDelegate, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			if (stockTransfer == null)
			{
				throw new ArgumentNullException(nameof(stockTransfer));
			}

			if (saveDelegate == null)
			{
				throw new ArgumentNullException(nameof(saveDelegate));
			}

			stockTransfer.ValidateAndThrow();
			string stockTransferId = stockTransfer.Id;
			// A transfer with no id yet is saved without a lock; C# allows a using block over
			// null, which disposes nothing. When there is an id, the lock is held until the events
			// have been raised.
			using (stockTransferId.IsNullOrEmpty() ? null : await resourceLocker.LockAsync<StockTransfer>(stockTransferId, cancellationToken: cancellationToken))
			{
				// The delta is built inside the lock, so the stored version it compares against
				// cannot change before the save.
				StockTransferDelta stockTransferDelta = await GetStockTransferDelta(stockTransfer, cancellationToken);
				// Authorization runs on the delta, which holds both the stored and incoming
				// versions, before any number is issued or any quantity is changed.
				stockTransferDelta.Authorize(user);
				if (stockTransfer.DocumentNumber.IsNullOrEmpty())
				{
					string documentNumber;
					try
					{
						documentNumber = await stockTransferDocumentNumberFactory.GetDocumentNumberAsync(user, stockTransfer.Type, (DateTimeOffset)stockTransfer.DocumentDate, cancellationToken);
					}
					catch (UnauthorizedException)
					{
						// Authorization failures from the factory propagate unchanged, so callers
						// still see them as permission errors. Every other failure is wrapped with
						// a fixed message.
						throw;
					}
					catch (Exception ex)
					{
						throw new InvalidOperationException(Messages.StockTransferDocumentNumberCannotBeCreated, ex);
					}

					// The number is set before quantities change, so a failure to obtain one
					// leaves stock untouched.
					stockTransfer.SetDocumentNumber(documentNumber);
				}

				// This is the last cancellation point before the save, and it comes before the
				// stock quantities change.
				cancellationToken.ThrowIfCancellationRequested();
				// Stock quantities are adjusted before the transfer is saved; if the save fails
				// afterwards, the reverse delta (from the incoming transfer back to the stored one)
				// puts them back, as Delete reverses a stored transfer.
				await ApplyStockTransferDelta(stockTransferDelta, user, CancellationToken.None);
				try
				{
					// No caller token is passed here, so once quantities have moved, a cancel
					// cannot abandon the save halfway.
					stockTransfer = await saveDelegate(stockTransfer, CancellationToken.None);
				}
				catch (Exception ex)
				{
					// The assignment above did not complete, so stockTransfer is still the
					// incoming instance, the same one the forward delta used as its target.
					await ApplyStockTransferDelta(new StockTransferDelta(stockTransfer, stockTransferDelta.OriginalInstance), user, CancellationToken.None);
					if (ex is StorageDuplicateKeyException duplicateKeyException)
					{
						throw duplicateKeyException.ToValidationException();
					}

					// Other failures are rethrown as they are, after the quantities have been
					// restored.
					throw;
				}

				// Create versus update is judged from the delta rather than from which repository
				// method ran.
				ResourceChangeAction action = DeltaExtensions.GetResourceChangeAction<StockTransfer>(stockTransferDelta);
				stockTransferDelta.GetResourceChangeAction();

				RaiseResourceChangedEvent(user, action, stockTransfer);
				// The caller's token is used again only here, after the save. A cancel at this
				// point leaves the transfer saved and the quantities applied.
				await NotificationService.RaiseResourceChangedAsync(user, action, stockTransfer, cancellationToken);
				return stockTransfer;
			}
		}

		public async Task<StockTransfer> Delete(PortosPrincipal user, string stockTransferId, CancellationToken cancellationToken)
		{
			if (user == null)
			{
				throw new ArgumentNullException(nameof(user));
			}

			if (stockTransferId.IsNullOrEmpty())
			{
				throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockTransferId));
			}

			// resource lock prevents more than 1 instance modifying the same value at once 
			StockTransfer originalStockTransfer;
			using (await resourceLocker.LockAsync<StockTransfer>(stockTransferId, cancellationToken: cancellationToken))
			{
				// The stored transfer is read under the lock, so the quantities reversed are the
				// ones that transfer actually applied.
				originalStockTransfer = await stockTransfers.Get(stockTransferId, cancellationToken);
				if (originalStockTransfer != null)
				{
					// The stored transfer is the original and null is the target, which undoes the
					// transfer's effect on stock.
					StockTransferDelta stockTransferDelta = new StockTransferDelta(originalStockTransfer, null);
					stockTransferDelta.Authorize(user);
					await ApplyStockTransferDelta(stockTransferDelta, user, CancellationToken.None);
					// The repository's result replaces the value read above, and delete events are
					// raised only when that result is non-null.
					originalStockTransfer = await stockTransfers.Delete(stockTransferId, CancellationToken.None);
				}

				if (originalStockTransfer != null)
				{
					RaiseResourceDeletedEvent(user, originalStockTransfer);
					await NotificationService.RaiseResourceDeletedAsync(user, originalStockTransfer, cancellationToken);
				}

				// Null when no transfer with this id was stored; nothing is changed in that case.
				return originalStockTransfer;
			}
		}

		private async Task<StockTransferDelta> GetStockTransferDelta(StockTransfer stockTransfer, CancellationToken cancellationToken)
		{
			if (stockTransfer == null)
			{
				throw new ArgumentNullException(nameof(stockTransfer));
			}

			StockTransfer originalStockTransfer = null;
			string stockTransferId = stockTransfer.Id;
			// Without an id there is nothing to compare against, so the delta gets a null original
			// and is treated as a new transfer.
			if (stockTransferId.IsNotNullNorEmpty())
			{
				originalStockTransfer = await stockTransfers.Get(stockTransferId, cancellationToken).ConfigureAwait(false);
			}

			return new StockTransferDelta(originalStockTransfer, stockTransfer);
		}

		private async Task ApplyStockTransferDelta(StockTransferDelta stockTransferDelta, PortosPrincipal user, CancellationToken cancellationToken)
		{
			cancellationToken.ThrowIfCancellationRequested();
			Plu[] modifiedPlus = await stockQuantityUpdateService.ApplyAsync(stockTransferDelta, cancellationToken).ConfigureAwait(false);
			// An empty result returns early, so no notification is sent with an empty list.
			if (modifiedPlus.Length == 0)
			{
				return;
			}

			// One in-process event is raised for each changed Plu, then one notification carries
			// the whole array.
			foreach (Plu plu in modifiedPlus)
			{
				RaiseResourceUpdatedEvent(user, plu);
			}

			await NotificationService.RaiseResourceUpdatedAsync(user, modifiedPlus, cancellationToken).ConfigureAwait(false);
		}
	}
}
