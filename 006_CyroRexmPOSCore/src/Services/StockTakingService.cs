using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Common.Extensions;
using CyroRex.Data.Exceptions;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Deltas;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;

namespace CyroRex.mPOS.Core.Services
{
    /// <summary>
    /// Service that will contain all business logic and rules
    /// associated with StockTaking.
    /// </summary>
    /// <seealso cref="CyroRex.mPOS.Core.Services.NotificationServiceBase" />
    /// <seealso cref="CyroRex.mPOS.Core.Interfaces.IStockTakingService" />
    public class StockTakingService : NotificationServiceBase, IStockTakingService
    {
        private readonly IStockTakingRepository stockTakings;
        private readonly IStockTransferService stockTransferService;
        private readonly IStockTransferFactory stockTransferFactory;
        /// <summary>
        /// Serializes saves and deletes of the same stock-taking, keyed by its identifier.
        /// </summary>
        private readonly IResourceLocker resourceLocker;
        

        /// <summary>
        /// Initializes a new instance of the <see cref="StockTakingService" /> class.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="notificationService">The notification service.</param>
        /// <param name="stockTakings">The stockTakings.</param>
        /// <param name="stockTransfers">Service for stock transfers.</param>
        /// <param name="stockTransferFactory">The stock transfer factory.</param>
        /// <param name="resourceLocker">The resource locker.</param>
        /// <exception cref="ArgumentNullException">
        /// stockTakings
        /// or
        /// stockTransfers
        /// or
        /// stockTransferFactory
        /// or
        /// resourceLocker
        /// </exception>
        public StockTakingService(IEventAggregator eventAggregator, INotificationService notificationService, IStockTakingRepository stockTakings, IStockTransferService stockTransfers, IStockTransferFactory stockTransferFactory, IResourceLocker resourceLocker)
            : base(eventAggregator, notificationService)
        {
            this.stockTakings = stockTakings ?? throw new ArgumentNullException(nameof(stockTakings));
            this.stockTransferService = stockTransfers ?? throw new ArgumentNullException(nameof(stockTransfers));
            this.stockTransferFactory = stockTransferFactory ?? throw new ArgumentNullException(nameof(stockTransferFactory));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
        }

        /// <summary>
        /// Gets a queryable collection of stockTakings.
        /// </summary>
        /// <param name="user">The information about the principal.</param>
        /// <returns>
        /// The collection.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public IQueryable<StockTaking> GetAll(PortosPrincipal user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // Reads need authentication only. The repository is returned as the query source so
            // callers can compose on it.
            return stockTakings;
        }

        /// <summary>
        /// Gets all stockTaking elements in the data store.
        /// </summary>
        /// <param name="user">The information about the principal.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The stockTakings.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<StockTaking[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return stockTakings.GetAll(cancellationToken);
        }

        /// <summary>
        /// Gets all stockTakings matching the specified <paramref name="query"/>.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// Found StockTakings.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<Data.Querying.IQueryResult<StockTaking>> GetAll(PortosPrincipal user, StockTakingQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return stockTakings.GetAll(query, cancellationToken);
        }

        /// <summary>
        /// Gets the total items count.
        /// </summary>
        /// <param name="user">The information about the principal.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The total count.
        /// </returns>
        /// <exception cref="ArgumentNullException">When <paramref name="user"/> is null.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return stockTakings.Count(cancellationToken);
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <param name="user">The information about the principal.</param>
        /// <param name="filter">The stock-taking query filter.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Filtered count of stock-takings.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="user"/> was null.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<long> Count(PortosPrincipal user, StockTakingQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return stockTakings.Count(filter, cancellationToken);
        }

        /// <summary>
        /// Gets the StockTaking with the specified identifier.
        /// </summary>
        /// <param name="user">The information about the principal.</param>
        /// <param name="stockTakingId">The StockTaking identifier.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Found StockTaking.</returns>
        /// <exception cref="ArgumentNullException">When <paramref name="user"/> is null.</exception>
        /// <exception cref="ArgumentException">when <paramref name="stockTakingId"/> is null or empty.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<StockTaking> Get(PortosPrincipal user, string stockTakingId, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Null or empty identifiers are rejected before the authentication check.
            if (stockTakingId.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockTakingId));

            user.RequireAuthentication();

            return stockTakings.Get(stockTakingId, cancellationToken);
        }

        /// <summary>
        /// Creates the specified StockTaking.
        /// </summary>
        /// <param name="user">The information about the principal.</param>
        /// <param name="stockTaking">The <see cref="Models.StockTaking"/>.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The created StockTaking.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// or
        /// When <paramref name="stockTaking"/> is null.
        /// </exception>
        /// <exception cref="ValidationException">
        /// When <paramref name="stockTaking"/> fails validation.
        /// </exception>
        /// <exception cref="PrincipalAuthorizationException">When <paramref name="user"/> does not have required role or permission.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<StockTaking> Create(PortosPrincipal user, StockTaking stockTaking, CancellationToken cancellationToken)
        {
            // Create and UpdateOrCreate share one path and differ only in the repository method
            // used for the final write.
            return SaveInternal(user, stockTaking, stockTakings.Create, cancellationToken);
        }


        /// <summary>
        /// Updates or creates the specified StockTaking.
        /// </summary>
        /// <param name="user">The information about the principal.</param>
        /// <param name="stockTaking">The <see cref="Models.StockTaking"/>.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The saved StockTaking.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// or
        /// When <paramref name="stockTaking"/> is null.
        /// </exception>
        /// <exception cref="ValidationException">
        /// When <paramref name="stockTaking"/> fails validation.
        /// </exception>
        /// <exception cref="PrincipalAuthorizationException">When <paramref name="user"/> does not have required role or permission.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public Task<StockTaking> UpdateOrCreate(PortosPrincipal user, StockTaking stockTaking, CancellationToken cancellationToken)
        {
            return SaveInternal(user, stockTaking, stockTakings.UpdateOrCreate, cancellationToken);
        }

        /// <summary>
        /// The repository write used by SaveInternal, so both public save methods keep the same
        /// checks and event order.
        /// </summary>
        private delegate Task<StockTaking> SaveStockTakingDelegate(StockTaking stockTaking, CancellationToken cancellationToken);

        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// or
        /// When <paramref name="stockTaking"/> is null.
        /// </exception>
        /// <exception cref="ValidationException">
        /// When <paramref name="stockTaking"/> fails validation.
        /// </exception>
        /// <exception cref="PrincipalAuthorizationException">When <paramref name="user"/> does not have required role or permission.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        private async Task<StockTaking> SaveInternal(PortosPrincipal user, StockTaking stockTaking, SaveStockTakingDelegate saveDelegate, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (stockTaking == null)
                throw new ArgumentNullException(nameof(stockTaking));

            stockTaking.ValidateAndThrow();

            // A stock-taking without an identifier has not been stored yet, so there is nothing to
            // lock and the using block gets null, which C# allows. Otherwise the lock is held
            // until the events below have been raised.
            using (
                stockTaking.Id.IsNullOrEmpty() ? null :
                    await resourceLocker.LockAsync<StockTaking>(stockTaking.Id, Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                // The stored version is read inside the lock so that the comparison and the save
                // both see the same original.
                var stockTakingDelta = await GetStockTakingDelta(stockTaking, cancellationToken);

                // Role and state rules are checked before any stock transfer is created, so a
                // rejected change never produces a transfer.
                ValidateStockTakingDelta(stockTakingDelta, user);

                // CreateStockTransfer needs RecordedQuantity from original stockTaking
                // (in case recordedQuantities are being updated).
                if (stockTaking.IsClosed && stockTaking.Items.ContainsInequalQuantity)
                {
                    // Runs before the stock-taking is written. If creating or saving the transfer
                    // fails, the stock-taking is not saved either. It also applies to a new
                    // stock-taking submitted already closed with differing quantities.
                    var stockTransfer = await this.stockTransferFactory.CreateStockTransfer(stockTaking, cancellationToken);

                    // Service return value not stored, user does not get access to stocktransfer being saved.
                    var _ = await stockTransferService.Create(user, stockTransfer, cancellationToken);
                }

                try
                {
                    // A duplicate key from the repository is turned into a validation failure for
                    // the caller.
                    stockTaking = await saveDelegate(stockTaking, cancellationToken);
                }
                catch (DuplicateKeyException e)
                {
                    throw e.ToValidationException();
                }

                // The action comes from the delta computed before saving: created when there was
                // no stored original, otherwise updated.
                var resourceAction = stockTakingDelta.GetResourceChangeAction();

                RaiseResourceChangedEvent(user, resourceAction, stockTaking);

                await NotificationService.RaiseResourceChangedAsync(user, "stockTakings", resourceAction, stockTaking, cancellationToken);

                return stockTaking;
            }
        }

        /// <summary>
        /// Deletes the stockTaking with the specified <paramref name="stockTakingId"/></summary>
        /// <param name="user">The information about the principal.</param>
        /// <param name="stockTakingId">The StockTaking identifier.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>Deleted stockTaking or null when StockTaking does not exist.</returns>
        /// <exception cref="ArgumentNullException">
        /// When <paramref name="user"/> is null.
        /// </exception>
        /// <exception cref="InvalidOperationException">When stockTaking being deleted is closed.</exception>
        /// <exception cref="ArgumentException">When <paramref name="stockTakingId"/> is empty.</exception>
        /// <exception cref="PrincipalAuthorizationException">When <paramref name="user" /> does not have required role or permission.</exception>
        /// <exception cref="PrincipalAuthenticationException">When <paramref name="user"/> is not authenticated.</exception>
        public async Task<StockTaking> Delete(PortosPrincipal user, string stockTakingId, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (stockTakingId.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(stockTakingId));

            // Deleting requires the delete role even when the stock-taking does not exist.
            user.RequireRole(Roles.StockTakingDelete);

            // Takes the same per-identifier lock as saving, so a delete cannot interleave with a
            // concurrent close or update.
            using (await resourceLocker.LockAsync<StockTaking>(stockTakingId, Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                var stockTaking = await stockTakings.Get(stockTakingId, cancellationToken);

                if (stockTaking is object)
                {
                    // Closed stock-takings are permanent. Deleting one fails, even though its
                    // transfer has already been recorded.
                    if (stockTaking.IsClosed)
                    {
                        throw new InvalidOperationException(Messages.StockTakingClosed);
                    }

                    stockTaking = await stockTakings.Delete(stockTakingId, cancellationToken);
                }

                // Delete may return null. Events are raised only for an instance actually removed,
                // and a missing stock-taking returns null without events.
                if (stockTaking is object)
                {
                    RaiseResourceDeletedEvent(user, stockTaking);

                    await NotificationService.RaiseResourceDeletedAsync(user, "stockTakings", stockTaking, cancellationToken);
                }

                return stockTaking;
            }
        }

        /// <summary>
        /// With no identifier, or no stored match, the original is null and the delta treats the
        /// stock-taking as new.
        /// </summary>
        private async Task<StockTakingDelta> GetStockTakingDelta(StockTaking stockTaking, CancellationToken cancellationToken)
        {
            StockTaking originalStockTaking = null;
            if (stockTaking.Id.IsNotNullNorEmpty())
            {
                originalStockTaking = await stockTakings.Get(stockTaking.Id, cancellationToken);
            }

            return new StockTakingDelta(originalStockTaking, stockTaking);
        }

        /// <exception cref="PrincipalAuthorizationException">When <paramref name="user" /> does not have required role or permission.</exception>
        private static void ValidateStockTakingDelta(StockTakingDelta stockTakingDelta, PortosPrincipal user)
        {
            // A new stock-taking needs the create role and an existing one the edit role. Closing
            // additionally needs the close role below.
            var role = stockTakingDelta.IsNew ? Roles.StockTakingCreate : Roles.StockTakingUpdate;
            user.RequireRole(role);

            if (stockTakingDelta.IsUpdated)
            {
                // Once stored as closed, a stock-taking accepts no further updates, including a
                // repeated close.
                if (stockTakingDelta.OriginalInstance.IsClosed)
                {
                    throw new InvalidOperationException(Messages.StockTakingClosed);
                }

                // CreatedAt and CreatedBy are read-only after creation. Changing either is
                // reported as a member validation failure on that property.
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

                // A stock-taking can only be closed once every item has an actual quantity,
                // because the transfer is built from these quantities.
                if (stockTakingDelta.Instance.Items.ContainsUnprovidedActualQuantity)
                {
                    throw new InvalidOperationException(Messages.StockTakingCannotBeClosedWhenActualQuantitiesAreNotProvided);
                }
            }
        }

    }
}
