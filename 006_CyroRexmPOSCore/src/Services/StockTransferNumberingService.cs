/*
 * Puts authentication, role checks and validation in front of a repository of stock transfer
 * numbering records. The read and count methods first reject a null user and require
 * authentication, then pass the call straight to the repository. The write methods follow a fixed
 * order: check the arguments, validate the entity, require a specific role, let the repository do
 * the write, raise the in-process event through the base class, and await the outgoing
 * notification. A duplicate-key failure from the repository is rethrown as a validation exception.
 * The only state held is the repository reference.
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
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Core.Services
{
    /// <summary>
    /// The base class supplies the RaiseResource* event helpers and the NotificationService
    /// property that every write method here uses after a successful write.
    /// </summary>
    public sealed class StockTransferNumberingService : NotificationServiceBase, IStockTransferNumberingService
    {
        /// <summary>
        /// This repository also acts as the IQueryable source, so the parameterless GetAll hands
        /// out the repository object itself.
        /// </summary>
        private readonly IStockTransferNumberingRepository stockTransferNumberings;

        public StockTransferNumberingService(IEventAggregator eventAggregator, INotificationService notificationService, IStockTransferNumberingRepository stockTransferNumberings) : base(eventAggregator, notificationService)
        {
            this.stockTransferNumberings = stockTransferNumberings ?? throw new ArgumentNullException(nameof(stockTransferNumberings));
        }

        /// <summary>
        /// Authentication is checked only when this method is called. The returned queryable runs
        /// when the caller enumerates it, and no check is repeated at that point.
        /// </summary>
        public IQueryable<StockTransferNumbering> GetAll(PortosPrincipal user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransferNumberings;
        }

        public Task<StockTransferNumbering[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransferNumberings.GetAll(cancellationToken);
        }

        public Task<IQueryResult<StockTransferNumbering>> GetAll(PortosPrincipal user, StockTransferNumberingQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransferNumberings.GetAll(query, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransferNumberings.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, StockTransferNumberingQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransferNumberings.Count(filter, cancellationToken);
        }

        public Task<StockTransferNumbering> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            // The id check comes before the authentication check, so an empty id fails with
            // ArgumentException even for an unauthenticated user.
            if (id.IsNullOrEmpty())
            {
                throw new ArgumentException(Resources.ValidationMessages.NotEmpty, nameof(id));
            }

            user.RequireAuthentication();

            return this.stockTransferNumberings.Get(id, cancellationToken);
        }

        /// <summary>
        /// Looks up by transfer type instead of by id, through the repository's GetByType. There is
        /// no argument check besides the null user.
        /// </summary>
        public Task<StockTransferNumbering> Get(PortosPrincipal user, StockTransferType type, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.stockTransferNumberings.GetByType(type, cancellationToken);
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

            // Validation runs before the role check, so an invalid entity is reported as a
            // validation error even to a user who lacks the create role.
            stockTransferNumbering.ValidateAndThrow();

            user.RequireRole(Roles.StockTransferNumberingCreate);

            try
            {
                // The instance the repository returns replaces the argument, so the event, the
                // notification and the return value all carry the repository's result.
                stockTransferNumbering = await this.stockTransferNumberings.Create(stockTransferNumbering, cancellationToken);
            }
            catch (DuplicateKeyException e)
            {
                // Turning the duplicate key into a validation exception means callers see the same
                // kind of failure as from ValidateAndThrow.
                throw e.ToValidationException();
            }

            // The local event is raised before the notification is awaited. If the notification
            // throws, the record is already stored and the event has already fired.
            RaiseResourceCreatedEvent(user, stockTransferNumbering);

            await NotificationService.RaiseResourceCreatedAsync(user, "stockTransferNumberings", stockTransferNumbering, cancellationToken);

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

            // The && stops early on an empty Id, so no repository call is made and the entity
            // counts as new. An Id that is present but not found also counts as new.
            var stockTransferNumberingExists = stockTransferNumbering.Id.IsNotNullNorEmpty() &&
                                               await stockTransferNumberings.Exists(stockTransferNumbering.Id, cancellationToken);

            // For example, Id "a1" that exists in the repository requires the update role, while
            // an empty Id requires the create role.
            var requiredRole = stockTransferNumberingExists ? Roles.StockTransferNumberingUpdate : Roles.StockTransferNumberingCreate;
            user.RequireRole(requiredRole);

            try
            {
                stockTransferNumbering = await this.stockTransferNumberings.UpdateOrCreate(stockTransferNumbering, cancellationToken);
            }
            catch (DuplicateKeyException e)
            {
                throw e.ToValidationException();
            }

            // The action comes from the existence check made before the write, not from anything
            // the repository reports about what it did.
            var changeAction = stockTransferNumberingExists ? ResourceChangeAction.Updated : ResourceChangeAction.Created;

            RaiseResourceChangedEvent(user, changeAction, stockTransferNumbering);

            await NotificationService.RaiseResourceChangedAsync(user, "stockTransferNumberings", changeAction, stockTransferNumbering, cancellationToken);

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
                throw new ArgumentException(Resources.ValidationMessages.NotEmpty, nameof(id));
            }

            // Unlike the reads, deletion requires a dedicated role instead of plain
            // authentication.
            user.RequireRole(Roles.StockTransferNumberingDelete);

            var stockTransferNumbering = await stockTransferNumberings.Delete(id, cancellationToken);

            // A null from the repository skips both the event and the notification, and the null
            // is returned to the caller.
            if (stockTransferNumbering != null)
            {
                RaiseResourceDeletedEvent(user, stockTransferNumbering);

                await NotificationService.RaiseResourceDeletedAsync(user, "stockTransferNumberings", stockTransferNumbering, cancellationToken);
            }

            return stockTransferNumbering;
        }
    }
}
