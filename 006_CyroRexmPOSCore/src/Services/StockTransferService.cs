/*
 * Stores and deletes stock transfers while keeping product stock quantities in step with them.
 * Create and UpdateOrCreate share SaveInternal and differ only in the repository method they pass
 * as a delegate. A save locks an existing transfer by id, builds a delta from the stored transfer
 * to the incoming one, authorizes the user against that delta, and assigns a document number when
 * none is set. It then applies the quantity changes and writes the transfer, and if the write
 * fails it applies the opposite delta. Delete holds the same lock and applies a delta from the
 * stored transfer to nothing before removing it. Each quantity change raises update events for the
 * returned "plus" items.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.Data.Exceptions;
using CyroRex.Data.Querying;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Deltas;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services
{
    public class StockTransferService : NotificationServiceBase, IStockTransferService
    {
        private readonly IStockTransferRepository stockTransfers;
        /// <summary>
        /// The same per-id lock is taken by SaveInternal and Delete, so saves and deletes of one
        /// transfer run one after another.
        /// </summary>
        private readonly IResourceLocker resourceLocker;
        /// <summary>
        /// Used only when an incoming transfer has no document number yet.
        /// </summary>
        private readonly IStockTransferDocumentNumberFactory stockTransferDocumentNumberFactory;
        /// <summary>
        /// Applies a transfer delta to stock quantities and returns the updated items, which
        /// ApplyStockTransferDelta then announces.
        /// </summary>
        private readonly IStockQuantityUpdateService stockQuantityUpdateService;

        public StockTransferService(
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IStockTransferRepository stockTransfers,
            IResourceLocker resourceLocker,
            IStockTransferDocumentNumberFactory stockTransferDocumentNumberFactory,
            IStockQuantityUpdateService stockQuantityUpdateService
        ) : base(
            eventAggregator,
            notificationService
        )
        {
            this.stockTransfers = stockTransfers ?? throw new ArgumentNullException(nameof(stockTransfers));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
            this.stockTransferDocumentNumberFactory =
                stockTransferDocumentNumberFactory ?? throw new ArgumentNullException(nameof(stockTransferDocumentNumberFactory));
            this.stockQuantityUpdateService = stockQuantityUpdateService ?? throw new ArgumentNullException(nameof(stockQuantityUpdateService));
        }

        public IQueryable<StockTransfer> GetAll(PortosPrincipal user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransfers;
        }

        public Task<StockTransfer[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransfers.GetAll(cancellationToken);
        }

        /// <summary>
        /// Because this overload is async, a null user comes back as a faulted task. The non-async
        /// overloads throw it directly at the call.
        /// </summary>
        public async Task<IQueryResult<StockTransfer>> GetAll(PortosPrincipal user, StockTransferQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return await this.stockTransfers.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransfers.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, StockTransferQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransfers.Count(filter, cancellationToken);
        }

        public Task<StockTransfer> Get(PortosPrincipal user, string stockTransferId, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (stockTransferId.IsNullOrEmpty())
            {
                throw new ArgumentException(Resources.ValidationMessages.NotEmpty, nameof(stockTransferId));
            }

            user.RequireAuthentication();

            return this.stockTransfers.Get(stockTransferId, cancellationToken);
        }

        /// <summary>
        /// All checks happen in SaveInternal. Since that method is async, a null user or transfer
        /// reaches the caller as a faulted task.
        /// </summary>
        public Task<StockTransfer> Create(PortosPrincipal user, StockTransfer stockTransfer, CancellationToken cancellationToken)
        {
            return this.SaveInternal(
                user,
                stockTransfer,
                this.stockTransfers.Create,
                cancellationToken);
        }

        /// <summary>
        /// Same path as Create. Only the repository method used to write the transfer differs.
        /// </summary>
        public Task<StockTransfer> UpdateOrCreate(PortosPrincipal user, StockTransfer stockTransfer, CancellationToken cancellationToken)
        {
            return this.SaveInternal(
                user,
                stockTransfer,
                stockTransfers.UpdateOrCreate,
                cancellationToken);
        }

        /// <summary>
        /// Both the create and the update paths use this method. The delegate decides how the
        /// transfer is written, and everything else, including the quantity bookkeeping, is shared.
        /// </summary>
        private async Task<StockTransfer> SaveInternal(
            PortosPrincipal user,
            StockTransfer stockTransfer,
            SaveStockTransferDelegate saveDelegate,
            CancellationToken cancellationToken
        )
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

            // Validation runs before any lock is taken, so invalid input never waits on or holds
            // the lock.
            stockTransfer.ValidateAndThrow();

            var stockTransferId = stockTransfer.Id;
            // A transfer without an id is new and has nothing to lock, so the lock task stays
            // null. An existing transfer is locked for ResourceLockWaitTimeout milliseconds, so that
            // concurrent saves cannot compute deltas from the same old state.
            var lockStockTransfers = stockTransferId.IsNullOrEmpty() ?
                                     null :
                                     this.resourceLocker.LockAsync<StockTransfer>(stockTransferId, Constants.ResourceLockWaitTimeout, cancellationToken);

            // Awaiting only when a lock task exists leaves the lock null for new transfers. C#
            // allows using on a null reference and then simply skips the dispose.
            var stockTransferLock = lockStockTransfers != null ? await lockStockTransfers : null;

            var stockTransferDelta = default(StockTransferDelta);
            using (stockTransferLock)
            {
                // The stored state is read inside the lock, so no other save or delete of the same
                // id can change it before the quantities are applied.
                stockTransferDelta = await GetStockTransferDelta(stockTransfer, cancellationToken);
                // Authorization runs before a document number is drawn or any quantity changes, so
                // a refused user leaves only the read behind.
                stockTransferDelta.Authorize(user);

                // An existing document number is kept as is. One is drawn only when the field is
                // empty.
                if (stockTransfer.DocumentNumber.IsNullOrEmpty())
                {
                    string documentNumber;
                    try
                    {
                        // The conversion of DocumentDate is inside the try as well, so a failure
                        // there is wrapped the same way as a failure in the factory.
                        documentNumber = await stockTransferDocumentNumberFactory
                                                    .GetDocumentNumberAsync(user, stockTransfer.Type, (DateTimeOffset)stockTransfer.DocumentDate, cancellationToken);
                    }
                    catch (Exception e)
                    {
                        // The original exception is kept as the inner exception.
                        throw new InvalidOperationException(Resources.Messages.StockTransferDocumentNumberCannotBeCreated, e);
                    }

                    stockTransfer.SetDocumentNumber(documentNumber);
                }

                // This is the last cancellation point before the quantities are applied and the
                // transfer is written, because cancelling after the quantities are applied leaves
                // the two stores out of step.
                cancellationToken.ThrowIfCancellationRequested();

                // Stock quantities are changed before the transfer is stored. If the save then
                // fails, the reverse delta (from the incoming transfer back to the stored one) puts
                // them back, as Delete reverses a stored transfer.
                await ApplyStockTransferDelta(stockTransferDelta, user, CancellationToken.None);

                try
                {
                    // CancellationToken.None is passed because the quantities have already
                    // changed, and a cancelled write would leave them without a matching transfer.
                    stockTransfer = await saveDelegate(stockTransfer, CancellationToken.None);
                }
                catch (Exception e)
                {
                    // If the forward delta went from stored A to incoming B, this one goes from B
                    // back to A. For a new transfer A is null, so it undoes the quantities the
                    // same way Delete removes a stored transfer.
                    await ApplyStockTransferDelta(new StockTransferDelta(stockTransfer, stockTransferDelta.OriginalInstance), user, CancellationToken.None);
                    // The quantities are restored before the exception is translated. Any other
                    // exception is rethrown with throw, which keeps its stack trace.
                    if (e is DuplicateKeyException duplicateKeyException)
                    {
                        throw duplicateKeyException.ToValidationException();
                    }

                    throw;
                }

                // The change action is taken from the delta, not from which repository delegate
                // ran.
                var changeAction = DeltaExtensions.GetResourceChangeAction<StockTransfer>(stockTransferDelta);
                stockTransferDelta.GetResourceChangeAction();

                // The event and the notification are raised while the lock is still held, and only
                // after the write has succeeded.
                RaiseResourceChangedEvent(user, changeAction, stockTransfer);

                await NotificationService.RaiseResourceChangedAsync(user, "stockTransfers", changeAction, stockTransfer, cancellationToken);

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
                throw new ArgumentException(Resources.ValidationMessages.NotEmpty, nameof(stockTransferId));
            }

            var stockTransfer = default(StockTransfer);
            // An id is required here, so the lock is always taken. It is released when the using
            // block ends.
            using (await resourceLocker.LockAsync<StockTransfer>(stockTransferId, Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                stockTransfer = await stockTransfers.Get(stockTransferId, cancellationToken);

                // When no transfer is stored under the id, no quantities change and the
                // repository's Delete is not called.
                if (stockTransfer != null)
                {
                    // A delta from the stored transfer to null describes its removal, so
                    // authorizing and applying it reverses the transfer's effect on stock.
                    var stockTransferDelta = new StockTransferDelta(stockTransfer, null);
                    stockTransferDelta.Authorize(user);

                    await ApplyStockTransferDelta(stockTransferDelta, user, CancellationToken.None);

                    // The repository's result replaces the fetched instance and is what gets
                    // announced and returned.
                    stockTransfer = await stockTransfers.Delete(stockTransferId, CancellationToken.None);
                }

                RaiseResourceDeletedEvent(user, stockTransfer);

                await NotificationService.RaiseResourceDeletedAsync(user, "stockTransfers", stockTransfer, cancellationToken);

                return stockTransfer;
            }
        }

        /// <summary>
        /// Builds the delta with the stored transfer first and the incoming one second. An empty id
        /// skips the lookup and leaves the stored side null.
        /// </summary>
        private async Task<StockTransferDelta> GetStockTransferDelta(StockTransfer stockTransfer, CancellationToken cancellationToken)
        {
            if (stockTransfer == null)
            {
                throw new ArgumentNullException(nameof(stockTransfer));
            }

            var oldStockTransfer = (StockTransfer)null;
            var id = stockTransfer.Id;

            if (id.IsNotNullNorEmpty())
            {
                oldStockTransfer = await stockTransfers
                                       .Get(id, cancellationToken)
                                       .ConfigureAwait(false);
            }

            return new StockTransferDelta(oldStockTransfer, stockTransfer);
        }

        /// <summary>
        /// Local events are raised one per updated item, followed by a single notification carrying
        /// the whole array under "plus".
        /// </summary>
        private async Task ApplyStockTransferDelta(StockTransferDelta stockTransferDelta, PortosPrincipal user, CancellationToken cancellationToken)
        {
            // Every shown caller passes CancellationToken.None, so for them this check never
            // throws.
            cancellationToken.ThrowIfCancellationRequested();
            var updatedPlus = await stockQuantityUpdateService
                                    .ApplyAsync(stockTransferDelta, cancellationToken)
                                    .ConfigureAwait(false);

            // An empty result means nothing changed, and then neither events nor a notification
            // are sent.
            if (updatedPlus.Length == 0)
            {
                return;
            }

            for (var i = 0; i < updatedPlus.Length; i++)
            {
                RaiseResourceUpdatedEvent(user, updatedPlus[i]);
            }

            await NotificationService.RaiseResourceUpdatedAsync(user, "plus", updatedPlus, cancellationToken)
                                     .ConfigureAwait(false);
        }

        /// <summary>
        /// Matches the repository's Create and UpdateOrCreate, so either can be passed as a method
        /// group into SaveInternal.
        /// </summary>
        private delegate Task<StockTransfer> SaveStockTransferDelegate(StockTransfer stockTransfer, CancellationToken cancellationToken);
    }
}
