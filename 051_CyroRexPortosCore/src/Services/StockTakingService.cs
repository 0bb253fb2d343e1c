/*
 * Manages stock takings: reads for authenticated users, and saves and deletes serialized by a
 * per-id resource lock. Create and UpdateOrCreate both go through SaveInternal, differing only in
 * the repository method passed as a delegate. SaveInternal validates the stock taking, locks an
 * existing id and compares the stored version with the incoming one as a delta. It enforces roles
 * and rules from that delta, creates a stock transfer when a closed stock taking has unequal
 * quantities, and then saves. After the save it raises the event and notification. Delete takes
 * the same lock and refuses closed stock takings.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    public class StockTakingService : NotificationServiceBase, IStockTakingService
    {
        private readonly IStockTakingRepository stockTakings;
        private readonly IStockTransferService stockTransferService;
        private readonly IStockTransferFactory stockTransferFactory;
        /// <summary>
        /// Shared by SaveInternal and Delete, so that a save and a delete of the same id cannot
        /// interleave.
        /// </summary>
        private readonly IResourceLocker resourceLocker;

        public StockTakingService(IEventAggregator eventAggregator,
            INotificationService notificationService,
            IStockTakingRepository stockTakings,
            IStockTransferService stockTransfers,
            IStockTransferFactory stockTransferFactory,
            IResourceLocker resourceLocker)
                : base(eventAggregator, notificationService)
        {
            this.stockTakings = stockTakings ?? throw new ArgumentNullException(nameof(stockTakings));
            // The constructor parameter is named stockTransfers, so that is the name a null
            // argument reports.
            this.stockTransferService = stockTransfers ?? throw new ArgumentNullException(nameof(stockTransfers));
            this.stockTransferFactory = stockTransferFactory ?? throw new ArgumentNullException(nameof(stockTransferFactory));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
        }

        public IQueryable<StockTaking> GetAll(PortosPrincipal user)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stockTakings;
        }

        public Task<StockTaking[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stockTakings.GetAll(cancellationToken);
        }

        public Task<IQueryResult<StockTaking>> GetAll(PortosPrincipal user, StockTakingQuery query, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stockTakings.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stockTakings.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, StockTakingQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            return stockTakings.Count(filter, cancellationToken);
        }

        public Task<StockTaking?> Get(PortosPrincipal user, string stockTakingId, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            if (stockTakingId.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockTakingId));
            user.RequireAuthentication();

            return stockTakings.Get(stockTakingId, cancellationToken);
        }

        /// <summary>
        /// The role is not fixed by the entry point; it comes from the delta. For example, Create
        /// called with the Id of a stored stock taking needs StockTakingUpdate, not
        /// StockTakingCreate.
        /// </summary>
        public Task<StockTaking> Create(PortosPrincipal user, StockTaking stockTaking,
            CancellationToken cancellationToken) =>
                SaveInternal(user, stockTaking, stockTakings.Create, cancellationToken);

        public Task<StockTaking> UpdateOrCreate(PortosPrincipal user, StockTaking stockTaking,
            CancellationToken cancellationToken) =>
                SaveInternal(user, stockTaking, stockTakings.UpdateOrCreate, cancellationToken);

        private async Task<StockTaking> SaveInternal(PortosPrincipal user, StockTaking stockTaking,
            SaveStockTakingDelegate saveDelegate, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            if (stockTaking is null) throw new ArgumentNullException(nameof(stockTaking));

            stockTaking.ValidateAndThrow();

            // A null or empty Id marks a new stock taking. No lock is taken for it, and using on a
            // null reference simply skips disposal.
            var isNewStockTaking = stockTaking.Id.IsNullOrEmpty();

            var resourceLock = !isNewStockTaking ? await resourceLocker.LockAsync<StockTaking>(stockTaking.Id!, millisecondsTimeout: Constants.ResourceLockWaitTimeout, cancellationToken) : null;

            using (resourceLock)
            {
                // The delta is built inside the lock, so the stored version it compares against
                // cannot be changed by another locked save or delete of the same id.
                var stockTakingDelta = await GetStockTakingDelta(stockTaking, cancellationToken);

                // Roles and rules are enforced before any transfer is created or anything is
                // saved, so a rejected change has no side effects.
                ValidateStockTakingDelta(stockTakingDelta, user);

                // The incoming IsClosed flag decides this step. The transfer is built by the
                // factory and stored through the transfer service, with the same user, before the
                // stock taking itself is saved.
                if (stockTaking.IsClosed && stockTaking.Items.ContainsInequalQuantity)
                {
                    var stockTransfer = await stockTransferFactory.CreateStockTransfer(stockTaking, cancellationToken);
                    await stockTransferService.Create(user, stockTransfer, cancellationToken);
                }

                try
                {
                    // The variable is replaced with the instance the repository returns, so the
                    // events carry the stored version.
                    stockTaking = await saveDelegate(stockTaking, cancellationToken);
                }
                catch (Data.Storage.Exceptions.StorageDuplicateKeyException ex)
                {
                    throw ex.ToValidationException();
                }

                // The action is derived from the delta, meaning from the stored state read under
                // the lock, not from which public method was called.
                var resourceChangeAction = stockTakingDelta.GetResourceChangeAction();

                this.RaiseResourceChangedEvent(user, resourceChangeAction, stockTaking);
                await NotificationService.RaiseResourceChangedAsync(user, resourceChangeAction, stockTaking, cancellationToken);

                return stockTaking;
            }
        }

        public async Task<StockTaking?> Delete(PortosPrincipal user, string stockTakingId,
            CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            if (stockTakingId.IsNullOrEmpty()) throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockTakingId));
            user.RequireRole(Roles.StockTakingDelete);

            // The stock taking is read while the lock is held, so the closed check and the delete
            // see the same stored state.
            using (await resourceLocker.LockAsync<StockTaking>(stockTakingId, millisecondsTimeout: Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                var stockTaking = await stockTakings.Get(stockTakingId, cancellationToken);
                if (stockTaking != null)
                {
                    // A closed stock taking can never be deleted; the caller gets an
                    // InvalidOperationException.
                    if (stockTaking.IsClosed)
                    {
                        throw new InvalidOperationException(Messages.StockTakingClosed);
                    }

                    stockTaking = await stockTakings.Delete(stockTakingId, cancellationToken);
                }

                // The result is null when the id was not found or the repository returned null; in
                // that case no events are raised.
                if (stockTaking != null)
                {
                    this.RaiseResourceDeletedEvent(user, stockTaking);
                    await NotificationService.RaiseResourceDeletedAsync(user, stockTaking, cancellationToken);
                }

                return stockTaking;
            }
        }

        /// <summary>
        /// Without an Id, or when no stored stock taking has that Id, the original is null and the
        /// delta compares against nothing.
        /// </summary>
        private async Task<StockTakingDelta> GetStockTakingDelta(StockTaking stockTaking, CancellationToken cancellationToken)
        {
            StockTaking? originalStockTaking = null;
            if (stockTaking.Id.IsNotNullNorEmpty())
            {
                originalStockTaking = await this.stockTakings.Get(stockTaking.Id, cancellationToken);
            }

            return new StockTakingDelta(originalStockTaking, stockTaking);
        }

        /// <summary>
        /// StockTakingCreate or StockTakingUpdate is required, depending on IsNew. Updates cannot
        /// touch a closed original or change CreatedAt or CreatedBy. Closing additionally needs
        /// StockTakingClose and every actual quantity, so closing an open stock taking requires
        /// both StockTakingUpdate and StockTakingClose.
        /// </summary>
        private static void ValidateStockTakingDelta(StockTakingDelta stockTakingDelta, PortosPrincipal user)
        {
            var requiredRole = stockTakingDelta.IsNew ? Roles.StockTakingCreate : Roles.StockTakingUpdate;
            user.RequireRole(requiredRole);

            if (stockTakingDelta.IsUpdated)
            {
                if (stockTakingDelta.OriginalInstance.IsClosed)
                {
                    throw new InvalidOperationException(Messages.StockTakingClosed);
                }

                if (stockTakingDelta.IsCreatedAtChanged)
                {
                    throw new MemberValidationFailure(nameof(StockTaking.CreatedAt), ValidationMessages.ReadOnlyProperty)
                       .ToValidationException(stockTakingDelta);
                }

                if (stockTakingDelta.IsCreatedByChanged)
                {
                    throw new MemberValidationFailure(nameof(StockTaking.CreatedBy), ValidationMessages.ReadOnlyProperty)
                        .ToValidationException(stockTakingDelta);
                }
            }

            if (stockTakingDelta.IsBeingClosed)
            {
                user.RequireRole(Roles.StockTakingClose);
                if (stockTakingDelta.Instance.Items.ContainsUnprovidedActualQuantity)
                {
                    throw new InvalidOperationException(Messages.StockTakingCannotBeClosedWhenActualQuantitiesAreNotProvided);
                }
            }
        }

        /// <summary>
        /// Matches the signatures of the repository's Create and UpdateOrCreate methods, so either
        /// can be passed to SaveInternal as a method group.
        /// </summary>
        private delegate Task<StockTaking> SaveStockTakingDelegate(StockTaking stockTaking, CancellationToken cancellationToken);
    }
}
