/*
 * Guards every read and write of PLU records and adds checks around the PLU repository. Each read
 * needs a non-null, authenticated principal and then goes straight to the repository. Create,
 * UpdateOrCreate and Delete first build a PluDelta from the incoming record and, where there is
 * one, the stored record. AuthorizePluDelta uses that delta to pick the role the user must hold,
 * and Validate checks the references the record makes before anything is written. A successful
 * write is published twice, first through the base class event method and then through
 * NotificationService. UpdateOrCreate and Delete run inside a per-PLU lock, while Create takes
 * none.
 */
using Microsoft.Extensions.Logging;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using CyroRex.NData.Extensions;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Core.Services
{
    /// <summary>
    /// The base constructor receives the event aggregator and notification service, and the class
    /// uses the NotificationService member and the Raise*Event methods it gets from that base.
    /// </summary>
    public sealed class PluService : NotificationServiceBase, IPluService
    {
        private readonly ILogger logger;
        private readonly IPluRepository plus;
        private readonly IArticleCategoryRepository articleCategories;
        private readonly IOrderEndpointRepository orderEndpoints;
        private readonly IStockRepository stocks;
        private readonly ITicketRepository tickets;
        /// <summary>
        /// UpdateOrCreate and Delete both lock through this locker, using a PluId key built from a
        /// Plu, so they serialize against each other for the same PLU.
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
            // The logger factory is only used to create the logger and is not kept, so it is
            // checked here rather than with the ?? pattern used for the stored dependencies.
            if (loggerFactory == null)
                throw new ArgumentNullException(nameof(loggerFactory));

            this.logger = loggerFactory.CreateLogger<PluService>();
            this.plus = pluRepository ?? throw new ArgumentNullException(nameof(pluRepository));
            this.articleCategories = articleCategories ?? throw new ArgumentNullException(nameof(articleCategories));
            this.orderEndpoints = orderEndpoints ?? throw new ArgumentNullException(nameof(orderEndpoints));
            this.stocks = stocks ?? throw new ArgumentNullException(nameof(stocks));
            this.tickets = tickets ?? throw new ArgumentNullException(nameof(tickets));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
        }

        /// <inheritdoc />
        public IQueryable<Plu> GetAll(PortosPrincipal user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            // The repository itself is returned as the queryable, so any query the caller builds
            // on it runs without checks beyond the authentication above.
            return this.plus;
        }

        /// <inheritdoc />
        public Task<Plu[]> GetAll(
            PortosPrincipal user,
            CancellationToken cancellationToken = default)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.GetAll(cancellationToken);
        }

        /// <inheritdoc />
        public Task<Data.Querying.IQueryResult<Plu>> GetAll(
            PortosPrincipal user,
            PluQuery query,
            CancellationToken cancellationToken = default)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.GetAll(query, cancellationToken);
        }

        /// <inheritdoc />
        public Task<Plu> Get(
            PortosPrincipal user,
            string id,
            CancellationToken cancellationToken = default)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            // An empty id is rejected the same way as a null one, and with ArgumentException
            // rather than ArgumentNullException.
            if (id.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireAuthentication();

            return this.plus.Get(id, cancellationToken);
        }

        /// <inheritdoc />
        public Task<Plu> Get(
            PortosPrincipal user,
            PluId id,
            CancellationToken cancellationToken = default)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.Get(id, cancellationToken);
        }

        /// <inheritdoc />
        public Task<long> Count(
            PortosPrincipal user,
            CancellationToken cancellationToken = default)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.Count(cancellationToken);
        }

        /// <inheritdoc />
        public Task<long> Count(
            PortosPrincipal user,
            PluQueryFilter filter,
            CancellationToken cancellationToken = default)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            user.RequireAuthentication();

            return this.plus.Count(filter, cancellationToken);
        }

        /// <inheritdoc />
        public async Task<Plu> Create(
            PortosPrincipal user,
            Plu plu,
            CancellationToken cancellationToken = default)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            // The null original means no stored copy is looked up, so a create is never compared
            // against an existing record.
            var pluDelta = new PluDelta(plu, null);

            // Authorization and validation are inside the try, but only the storage duplicate-key
            // exception is caught, so their own failures pass through unchanged.
            try
            {
                await this.AuthorizePluDelta(pluDelta, user, cancellationToken);

                await this.Validate(plu, cancellationToken);

                plu = await this.plus.Create(plu, cancellationToken);
            }
            catch (Data.Storage.Exceptions.StorageDuplicateKeyException ex)
            {
                // A duplicate key found by storage reaches the caller as a validation exception,
                // the same kind Validate throws.
                throw ex.ToValidationException();
            }

            // Events run only after storage succeeds, and they carry the record the repository
            // returned rather than the one passed in.
            this.RaiseResourceCreatedEvent(user, plu);

            await this.NotificationService.RaiseResourceCreatedAsync(user, plu, cancellationToken);

            return plu;
        }

        /// <inheritdoc />
        public async Task<Plu> UpdateOrCreate(
            PortosPrincipal user,
            Plu plu,
            CancellationToken cancellationToken = default)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            // The lock key comes from the incoming item before any read, so two concurrent calls
            // for the same PLU wait for each other.
            var pluId = PluId.Create(plu);

            PluDelta pluDelta = null;
            // The lock is keyed on the PluId built from the incoming item, and waits up to 10_000
            // ms (ResourceLockWaitTimeout) for it. Reading the stored copy, authorizing, validating and writing
            // all happen inside it, so the delta cannot go stale before the write.
            using (await this.resourceLocker.LockAsync<Plu>(pluId, millisecondsTimeout: Constants.ResourceLockWaitTimeout, cancellationToken: cancellationToken))
            {
                // The stored copy is read here, under the lock.
                pluDelta = await this.GetPluDelta(plu, cancellationToken);

                await this.AuthorizePluDelta(pluDelta, user, cancellationToken);

                await this.Validate(plu, cancellationToken);

                try
                {
                    plu = await this.plus.UpdateOrCreate(plu, cancellationToken);
                }
                catch (Data.Storage.Exceptions.StorageDuplicateKeyException ex)
                {
                    throw ex.ToValidationException();
                }
            }

            // The change action is taken from the delta built under the lock, but the events after
            // it run once the lock has been released.
            var resourceChangeAction = pluDelta.GetResourceChangeAction();

            this.RaiseResourceChangedEvent(user, resourceChangeAction, plu);

            await this.NotificationService.RaiseResourceChangedAsync(user, resourceChangeAction, plu, cancellationToken);

            return plu;
        }

        /// <inheritdoc />
        public async Task<Plu> Delete(
            PortosPrincipal user,
            string id,
            CancellationToken cancellationToken = default)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            // Here an empty id throws ArgumentNullException, unlike Get, which throws
            // ArgumentException.
            if (id.IsNullOrEmpty())
                throw new ArgumentNullException(nameof(id));

            Plu plu = null;

            // The stored record is read first because the lock key is built from it and the delta
            // needs it as the original.
            var originalPlu = await this.plus.Get(id, cancellationToken);
            // An unknown id returns null, with no role check and no events.
            if (originalPlu != null)
            {
                var pluId = PluId.Create(originalPlu);

                using (await this.resourceLocker.LockAsync<Plu>(pluId, millisecondsTimeout: Constants.ResourceLockWaitTimeout, cancellationToken: cancellationToken))
                {
                    // With only an original, the delta falls through the role choice to PluDelete
                    // and triggers the open-ticket check.
                    var pluDelta = new PluDelta(null, originalPlu);

                    await this.AuthorizePluDelta(pluDelta, user, cancellationToken);

                    plu = await this.plus.Delete(id, cancellationToken);
                }
            }

            // Events are raised only when the repository's Delete returned a record.
            if (plu != null)
            {
                this.RaiseResourceDeletedEvent(user, plu);

                await this.NotificationService.RaiseResourceDeletedAsync(user, plu, cancellationToken);
            }

            return plu;
        }

        /// <summary>
        /// Counts tickets that are not closed and that contain an item matching both this PLU's
        /// code and its stock name, and treats any count above zero as in use.
        /// </summary>
        private async Task<bool> IsPluInUse(Plu plu, CancellationToken cancellationToken)
        {
            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            cancellationToken.ThrowIfCancellationRequested();

            var filter = new TicketQueryFilter();
            filter.IsClosed.Value = false;
            filter
                .ItemPluCode.Equal(plu.Code);
            filter
                .ItemPluStockName.Equal(plu.StockName);

            var count = await this.tickets.Count(filter, cancellationToken);

            return count > 0;
        }

        /// <summary>
        /// Pairs the incoming PLU with its stored copy so the delta can tell a new record from an
        /// update and see which fields changed.
        /// </summary>
        private async Task<PluDelta> GetPluDelta(Plu plu, CancellationToken cancellationToken)
        {
            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            Plu originalPlu = null;

            // A PLU with no Id gets a null original, and no repository read is made.
            if (plu.Id.IsNotNullNorEmpty())
                originalPlu = await this.plus.Get(plu.Id, cancellationToken);

            return new PluDelta(plu, originalPlu);
        }

        private async Task AuthorizePluDelta(PluDelta pluDelta, PortosPrincipal user, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // IsNew requires PluCreate, otherwise IsUpdated requires PluUpdate, and any other
            // delta requires PluDelete.
            var role = pluDelta.IsNew ? Roles.PluCreate
                : pluDelta.IsUpdated ? Roles.PluUpdate
                : Roles.PluDelete;

            user.RequireRole(role);

            // A manual stock quantity change is logged at information level with the old and new
            // values, and reading OriginalInstance here relies on a stored copy existing whenever
            // this flag is set.
            if (pluDelta.IsStockQuantityUpdated)
            {
                var plu = pluDelta.Instance;
                var message = $"Stock quantity of plu (name: '{plu.Name}', code: '{plu.Code}', stockName: '{plu.StockName}') was manually changed from '{pluDelta.OriginalInstance.StockQuantity}' to '{plu.StockQuantity}' by user '{user.Identity.Name}', from device {user.Identity.DeviceName}.";
                this.logger.LogInformation(message);
            }

            // The open-ticket check runs only for deletions and after the role check, so a user
            // without the role gets the role failure first.
            if (pluDelta.IsDeleted)
            {
                var plu = pluDelta.OriginalInstance;

                var isPluInUse = await this.IsPluInUse(plu, cancellationToken);

                if (isPluInUse)
                    throw new InvalidOperationException(Messages.PluUsedInOpenedTicketFormat.FormatWith(plu.Name));
            }
        }

        /// <summary>
        /// Checks the model's own rules, then that the stock exists by name, the article category
        /// by label, every order endpoint name and, for recipes, the recipe, stopping at the first
        /// failure, which is reported against the member that failed.
        /// </summary>
        private async Task Validate(Plu plu, CancellationToken cancellationToken)
        {
            if (plu == null)
                throw new ArgumentNullException(nameof(plu));

            plu.ValidateAndThrow();

            var isValidStock = await this.stocks.ExistsByName(plu.StockName, cancellationToken);
            if (!isValidStock)
            {
                var reason = Messages.StockNotFoundFormat.FormatWith(plu.StockName);
                throw new MemberValidationFailure(nameof(Plu.StockName), reason).ToValidationException(plu);
            }

            var isValidArticleCategory = await this.articleCategories.ExistsByLabel(plu.ArticleCategoryLabel, cancellationToken);
            if (!isValidArticleCategory)
            {
                var reason = Messages.ArticleCategoryNotFoundFormat.FormatWith(plu.ArticleCategoryLabel);
                throw new MemberValidationFailure(nameof(Plu.ArticleCategoryLabel), reason).ToValidationException(plu);
            }

            if (plu.HasOrderEndpoint)
            {
                var orderEndpointQuery = new OrderEndpointQuery();
                // All order endpoints are fetched with a default query, and their names are
                // matched exactly.
                var orderEndpoints = await this.orderEndpoints.GetAll(orderEndpointQuery, cancellationToken);
                var orderEndpointNames = orderEndpoints.Items.Select(i => i.Name);

                // Only the first unknown name is reported; for example, with endpoints Kitchen and
                // Bar and a PLU listing Bar then Grill, the error names Grill.
                var orderEndpointName = plu.OrderEndpointNames.FirstOrDefault(orderEndpointName => !orderEndpointNames.Contains(orderEndpointName));

                if (orderEndpointName != null)
                {
                    var reason = Messages.PrinterNotFoundFormat.FormatWith(orderEndpointName);
                    throw new MemberValidationFailure(nameof(Plu.OrderEndpointNames), reason).ToValidationException(plu);
                }
            }

            // A null Receipt makes the ?. comparison false, so only Recipe PLUs with at least one
            // receipt entry reach the recipe check.
            if (plu.Type == PluType.Recipe && plu.Receipt?.Count > 0)
            {
                // The helper is given the PLU repository, so the recipe check can look up other
                // PLU records.
                var pluReceiptHelper = new PluReceiptHelper(this.plus);
                try
                {
                    await pluReceiptHelper.ValidatePluRecipe(plu, cancellationToken);
                }
                catch (InvalidOperationException ex)
                {
                    var reason = ex.Message;
                    throw new MemberValidationFailure(nameof(Plu.Receipt), reason).ToValidationException(plu);
                }
            }
        }
    }
}
