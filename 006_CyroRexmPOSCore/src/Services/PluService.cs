/*
 * Exposes the stored PLU items to authenticated users and guards every write. Each read method
 * first requires the caller to be authenticated and then hands off to the PLU repository. Create,
 * UpdateOrCreate and Delete each take the same path: they build a PluDelta from the new and stored
 * item, pick and require a role from it, validate the item against stocks, article categories,
 * order endpoints and recipes, and save. Only after a successful save do they raise an in-process
 * event and a notification. UpdateOrCreate and Delete do their read, authorization and save under
 * a per-item lock.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using AutoMapper;

using Microsoft.Extensions.Logging;

using CyroRex.Data.Exceptions;
using CyroRex.Data.Extensions;
using CyroRex.Data.Querying;
using CyroRex.Common.Extensions;
using CyroRex.NData.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Helpers;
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
    using Queries = CyroRex.mPOS.Core.Models.Queries;

    public sealed class PluService : NotificationServiceBase, IPluService
    {
        private readonly ILogger logger;
        /// <summary>
        /// Serves as the data source for both the read pass-throughs and the save, delete and
        /// recipe checks.
        /// </summary>
        private readonly IPluRepository plus;
        private readonly IArticleCategoryRepository articleCategories;
        private readonly IOrderEndpointRepository orderEndpoints;
        private readonly IStockRepository stocks;
        private readonly ITicketRepository tickets;
        /// <summary>
        /// Gives out per-item locks keyed by a PluId. UpdateOrCreate and Delete hold one around
        /// their read-check-save steps; Create takes none.
        /// </summary>
        private readonly IResourceLocker resourceLocker;

        public PluService(
            ILoggerFactory loggerFactory,
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IPluRepository pluRepository,
            IArticleCategoryRepository articleCategories,
            IOrderEndpointRepository orderEndpoints,
            IStockRepository stocks,
            ITicketRepository tickets,
            IResourceLocker resourceLocker)
            : base(eventAggregator, notificationService)
        {
            if (loggerFactory == null)
                throw new ArgumentNullException(nameof(loggerFactory));

            // The logger is only used to record manual stock quantity changes in
            // AuthorizePluDelta.
            this.logger = loggerFactory.CreateLogger<PluService>();
            this.plus = pluRepository ?? throw new ArgumentNullException(nameof(pluRepository));
            this.articleCategories = articleCategories ?? throw new ArgumentNullException(nameof(articleCategories));
            this.orderEndpoints = orderEndpoints ?? throw new ArgumentNullException(nameof(orderEndpoints));
            this.stocks = stocks ?? throw new ArgumentNullException(nameof(stocks));
            this.tickets = tickets ?? throw new ArgumentNullException(nameof(tickets));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
        }

        public IQueryable<Plu> GetAll(PortosPrincipal user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // The repository object itself is returned as the queryable. Any filtering is left to
            // the caller, and no role is checked here, only authentication.
            return this.plus;
        }

        public Task<Plu[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.GetAll(cancellationToken);
        }

        public Task<IQueryResult<Plu>> GetAll(PortosPrincipal user, PluQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.GetAll(query, cancellationToken);
        }

        public Task<Plu> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (string.IsNullOrEmpty(id))
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireAuthentication();

            return this.plus.Get(id, cancellationToken);
        }

        public Task<Plu> Get(PortosPrincipal user, PluId id, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.Get(id, cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, PluQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.Count(filter, cancellationToken);
        }

        public async Task<Plu> Create(PortosPrincipal user, Plu plu, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            // The delta has the new item and no stored original. AuthorizePluDelta picks the
            // create, update or delete role from this delta.
            var pluDelta = new PluDelta(plu, null);

            try
            {
                // Authorization runs before validation, so a caller without the role fails before
                // any repository lookups are made for validation.
                await this.AuthorizePluDelta(pluDelta, user, cancellationToken);
                await this.Validate(plu, cancellationToken);
                plu = await this.plus.Create(plu, cancellationToken);
            }
            catch (DuplicateKeyException exc)
            {
                // A clash on a unique key in storage is turned into a validation error, so callers
                // get the same kind of failure as from Validate.
                throw exc.ToValidationException();
            }

            // These lines sit outside the try block, so the event and the notification are raised
            // only after the item has been stored.
            this.RaiseResourceCreatedEvent(user, plu);
            await NotificationService.RaiseResourceCreatedAsync(user, "plus", plu, cancellationToken);

            return plu;
        }

        public async Task<Plu> UpdateOrCreate(PortosPrincipal user, Plu plu, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            var resourceId = PluId.Create(plu);

            PluDelta pluDelta;

            // The lock is held across reading the stored item, authorizing, validating and saving,
            // so two concurrent saves of the same item cannot both build their delta from the same
            // original. The ResourceLockWaitTimeout passed in is the lock wait limit.
            using (await this.resourceLocker.LockAsync<Plu>(resourceId, Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                // This runs inside the lock, so the stored original used for the delta and for the
                // create-or-update decision is the one this call is about to overwrite.
                pluDelta = await this.GetPluDelta(plu, cancellationToken);

                await this.AuthorizePluDelta(pluDelta, user, cancellationToken);
                await this.Validate(plu, cancellationToken);

                try
                {
                    plu = await this.plus.UpdateOrCreate(plu, cancellationToken);
                }
                catch (DuplicateKeyException exc)
                {
                    throw exc.ToValidationException();
                }
            }

            // The action is read from the delta built before the save, so it reflects whether a
            // stored original was found under the lock.
            var action = pluDelta.GetResourceChangeAction();

            this.RaiseResourceChangedEvent(user, action, plu);
            await NotificationService.RaiseResourceChangedAsync(user, "plus", action, plu, cancellationToken);

            return plu;
        }

        public async Task<Plu> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // An empty id is rejected with ArgumentNullException here, not with the
            // ArgumentException that Get uses.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            Plu deletedPlu = null;

            // The stored item is read before the lock is taken, because the lock key is built from
            // the stored item. If nothing is found, nothing is deleted, no event is raised and
            // null is returned.
            var originalPlu = await this.plus.Get(id, cancellationToken);

            if (originalPlu != null)
            {
                var resourceId = PluId.Create(originalPlu);

                using (await this.resourceLocker.LockAsync<Plu>(resourceId, Constants.ResourceLockWaitTimeout, cancellationToken))
                {
                    // The delta has no new item and only the original. AuthorizePluDelta then
                    // requires the delete role and refuses when an open ticket still uses this
                    // item.
                    var pluDelta = new PluDelta(null, originalPlu);

                    await this.AuthorizePluDelta(pluDelta, user, cancellationToken);

                    deletedPlu = await this.plus.Delete(id, cancellationToken);
                }
            }

            // The events depend on what the repository returned from Delete, not on the earlier
            // lookup. A null result raises nothing.
            if (deletedPlu != null)
            {
                this.RaiseResourceDeletedEvent(user, deletedPlu);
                await NotificationService.RaiseResourceDeletedAsync(user, "plus", deletedPlu, cancellationToken);
            }

            return deletedPlu;
        }

        private async Task Validate(Plu plu, CancellationToken cancellationToken)
        {
            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            // The item's own rules are checked first. After that, each reference check throws on
            // its first failure, so only one missing reference is reported per call.
            plu.ValidateAndThrow();

            if (!await this.stocks.ExistsByName(plu.StockName, cancellationToken))
            {
                var message = Messages.StockNotFoundFormat.FormatWith(plu.StockName);
                throw new MemberValidationFailure(nameof(Plu.StockName), message).ToValidationException(plu);
            }

            if (!await this.articleCategories.ExistsByLabel(plu.ArticleCategoryLabel, cancellationToken))
            {
                var message = Messages.ArticleCategoryNotFoundFormat.FormatWith(plu.ArticleCategoryLabel);
                throw new MemberValidationFailure(nameof(Plu.ArticleCategoryLabel), message).ToValidationException(plu);
            }

            if (plu.HasOrderEndpoint)
            {
                var query = new OrderEndpointQuery();
                // All order endpoints are fetched with a default query and matched by name. For
                // example, if the item lists "Bar" and "Kitchen" and only "Kitchen" comes back,
                // "Bar" is reported under OrderEndpointNames.
                var queryResult = await this.orderEndpoints.GetAll(query, cancellationToken);
                var orderEndpointNames = queryResult.Items.Select(i => i.Name);
                var notFoundOrderEndpointName = plu.OrderEndpointNames.FirstOrDefault(orderEndpointName => !orderEndpointNames.Contains(orderEndpointName));

                if (notFoundOrderEndpointName != null)
                {
                    var message = Messages.PrinterNotFoundFormat.FormatWith(notFoundOrderEndpointName);
                    throw new MemberValidationFailure(nameof(Plu.OrderEndpointNames), message).ToValidationException(plu);
                }
            }

            // The recipe is checked only for Recipe items with at least one entry. A null Receipt
            // makes the comparison false, so that check is skipped.
            if (plu.Type == PluType.Recipe && plu.Receipt?.Count > 0)
            {
                var helper = new PluReceiptHelper(this.plus);

                try
                {
                    await helper.ValidatePluRecipe(plu, cancellationToken);
                }
                catch (InvalidOperationException exc)
                {
                    string message = exc.Message;
                    throw new MemberValidationFailure(nameof(Plu.Receipt), message).ToValidationException(plu);
                }
            }
        }

        private async Task AuthorizePluDelta(PluDelta pluDelta, PortosPrincipal user, CancellationToken cancellationToken)
        {
            // Cancellation is checked first, so a cancelled request fails before any role check or
            // repository query.
            cancellationToken.ThrowIfCancellationRequested();

            Roles role;

            // The role depends on the delta. A new item needs PluCreate, an update needs
            // PluUpdate, and any other delta is treated as a delete and needs PluDelete.
            if (pluDelta.IsNew)
                role = Roles.PluCreate;
            else if (pluDelta.IsUpdated)
                role = Roles.PluUpdate;
            else
                role = Roles.PluDelete;

            user.RequireRole(role);

            // A manual stock quantity change is only logged, with the old and new values, the user
            // and the device; it never blocks the save. The original is read here because a
            // quantity update implies a stored item.
            if (pluDelta.IsStockQuantityUpdated)
            {
                var plu = pluDelta.Instance;

                var message = string.Format("Stock quantity of plu (name: '{0}', code: '{1}', stockName: '{2}') was manually changed from '{3}' to '{4}' by user '{5}', from device {6}.",
                    plu.Name, plu.Code, plu.StockName, pluDelta.OriginalInstance.StockQuantity, plu.StockQuantity, user.Identity.Name, user.Identity.DeviceName);
                    this.logger.LogInformation(message);
            }

            if (pluDelta.IsDeleted)
            {
                var plu = pluDelta.OriginalInstance;

                // Deletion is refused while the item is in use. This throws
                // InvalidOperationException, so it is not turned into a validation error the way
                // Validate's failures are.
                if (await this.IsPluInUse(plu, cancellationToken))
                {
                    throw new InvalidOperationException(Messages.PluUsedInOpenedTicketFormat.FormatWith(plu.Name));
                }
            }
        }

        private async Task<bool> IsPluInUse(Plu plu, CancellationToken cancellationToken)
        {
            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            cancellationToken.ThrowIfCancellationRequested();

            // The filter matches tickets that are not closed and hold an item with both this code
            // and this stock name. An item with the same code under another stock does not count.
            var ticketFilter = new TicketQueryFilter();

            ticketFilter.IsClosed.Value = false;
            ticketFilter.ItemPluCode.Equal(plu.Code);
            ticketFilter.ItemPluStockName.Equal(plu.StockName);

            var itemsCount = await this.tickets.Count(ticketFilter, cancellationToken);

            return itemsCount > 0;
        }

        private async Task<PluDelta> GetPluDelta(Plu plu, CancellationToken cancellationToken)
        {
            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            Plu originalPlu = null;

            // An item without an id has no stored original, so the delta gets a null original.
            // Otherwise the delta gets whatever the repository lookup returns for that id.
            if (plu.Id.IsNotNullNorEmpty())
            {
                originalPlu = await this.plus.Get(plu.Id, cancellationToken);
            }

            return new PluDelta(plu, originalPlu);
        }
    }
}
