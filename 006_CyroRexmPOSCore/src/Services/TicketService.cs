/*
 * Handles reading, saving, deleting, closing and preliminary printing of point-of-sale tickets,
 * checking the caller's authentication, sale environment and roles before it touches the ticket
 * repository. Reads check authentication and then pass straight to the repository. Every save path
 * ends in the array overload of SaveInternal. That method validates the batch, locks the known
 * ticket ids, and builds one TicketDelta per ticket against the stored copy. It authorizes that
 * delta, then stores the tickets and publishes change events and notifications. Close holds a lock
 * on the ticket id, plus a customer lock when a card is set, while it adjusts customer credit,
 * prints through the fiscal device, records the daily sales report, stores the closed ticket and
 * creates a stock transfer.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.Validation;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Factories;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Deltas;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.Math;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

using System.Diagnostics.CodeAnalysis;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.Data.Exceptions;
using Common = CyroRex.Common;
using CyroRex.Common.Extensions;
using Resources = CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Exceptions;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Models.Primitives;
using CyroRex.Collections.Extensions;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Validation.Extensions;
using static CyroRex.mPOS.Core.Models.TicketsUpdateAction;
using CyroRex.NData;
using CyroRex.NData.Extensions;


namespace CyroRex.mPOS.Core.Services
{
    /// <summary>
    /// Provides methods for managing tickets.
    /// </summary>
    public sealed class TicketService : NotificationServiceBase, ITicketService
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private readonly ILogger logger;

        /// <summary>
        /// The user profile provider.
        /// </summary>
        private readonly IUserProfileProvider userProfileProvider;

        /// <summary>
        /// The fiscal device provider.
        /// </summary>
        private readonly IFiscalDeviceProvider fiscalDeviceProvider;

        /// <summary>
        /// The order endpoint manager.
        /// </summary>
        private readonly IOrderEndpointManager orderEndpointManager;

        /// <summary>
        /// The resource locker.
        /// </summary>
        private readonly IResourceLocker resourceLocker;

        /// <summary>
        /// The order service.
        /// </summary>
        private readonly IOrderService orderService;

        /// <summary>
        /// The stock transfer service.
        /// </summary>
        private readonly IStockTransferService stockTransferService;

        /// <summary>
        /// Factory used to create stock transfer instances.
        /// </summary>
        private readonly IStockTransferFactory stockTransferFactory;

        /// <summary>
        /// The daily sales report repository.
        /// </summary>
        private readonly IDailySalesReportRepository dsrs;

        /// <summary>
        /// The currency repository.
        /// </summary>
        private readonly ICurrencyRepository currencies;

        /// <summary>
        /// The customer repository.
        /// </summary>
        private readonly ICustomerRepository customers;

        /// <summary>
        /// The order endpoint repository.
        /// </summary>
        private readonly IOrderEndpointRepository orderEndpoints;

        /// <summary>
        /// The payment type repository.
        /// </summary>
        private readonly IPaymentTypeRepository paymentTypes;

        /// <summary>
        /// The ticket repository.
        /// </summary>
        private readonly ITicketRepository tickets;

        /// <summary>
        /// The VAT repository.
        /// </summary>
        private readonly IVatRepository vats;

        /// <summary>
        /// The zone repository.
        /// </summary>
        private readonly IZoneRepository zones;


        /// <summary>
        /// Initializes a new instance of the <see cref="TicketService"/> class.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">
        /// <para><paramref name="loggerFactory"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="resourceLocker"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="userProfileProvider"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="fiscalDeviceProvider"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="orderEndpointManager"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="orderService"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="stockTransfers"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="stockTransferFactory"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="dsrs"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="orderEndpoints"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="vats"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="zones"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="tickets"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="customers"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="currencies"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="paymentTypes"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="eventAggregator"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="notificationService"/> is <c>null</c>.</para>
        /// </exception>
        public TicketService(
            ILoggerFactory loggerFactory,
            IResourceLocker resourceLocker,
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IUserProfileProvider userProfileProvider,
            IFiscalDeviceProvider fiscalDeviceProvider,
            IOrderEndpointManager orderEndpointManager,
            IStockTransferService stockTransfers,
            IOrderService orderService,
            ITicketRepository tickets,
            IVatRepository vats,
            IZoneRepository zones,
            ICustomerRepository customers,
            ICurrencyRepository currencies,
            IDailySalesReportRepository dsrs,
            IOrderEndpointRepository orderEndpoints,
            IPaymentTypeRepository paymentTypes,
            IStockTransferFactory stockTransferFactory)
            : base(eventAggregator, notificationService)
        {
            // The logger factory is checked on its own instead of with the ?? pattern because it
            // is not stored; only the logger created from it is kept.
            if (loggerFactory == null)
                throw new ArgumentNullException(nameof(loggerFactory));

            // The logger is created for TicketService, so its category is this class's full type
            // name.
            logger = loggerFactory.CreateLogger<TicketService>();
            // Each dependency is stored in turn, and a null argument throws ArgumentNullException
            // naming that parameter, so the first null in this order is the one reported.
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
            this.userProfileProvider = userProfileProvider ?? throw new ArgumentNullException(nameof(userProfileProvider));
            this.fiscalDeviceProvider = fiscalDeviceProvider ?? throw new ArgumentNullException(nameof(fiscalDeviceProvider));
            this.orderEndpointManager = orderEndpointManager ?? throw new ArgumentNullException(nameof(orderEndpointManager));
            this.orderService = orderService ?? throw new ArgumentNullException(nameof(orderService));
            // The constructor parameter is called stockTransfers but is stored in
            // stockTransferService, so a null here is reported under the name stockTransfers.
            this.stockTransferService = stockTransfers ?? throw new ArgumentNullException(nameof(stockTransfers));
            this.stockTransferFactory = stockTransferFactory ?? throw new ArgumentNullException(nameof(stockTransferFactory));
            this.dsrs = dsrs ?? throw new ArgumentNullException(nameof(dsrs));
            this.orderEndpoints = orderEndpoints ?? throw new ArgumentNullException(nameof(orderEndpoints));
            this.vats = vats ?? throw new ArgumentNullException(nameof(vats));
            this.zones = zones ?? throw new ArgumentNullException(nameof(zones));
            this.tickets = tickets ?? throw new ArgumentNullException(nameof(tickets));
            this.customers = customers ?? throw new ArgumentNullException(nameof(customers));
            this.currencies = currencies ?? throw new ArgumentNullException(nameof(currencies));
            this.paymentTypes = paymentTypes ?? throw new ArgumentNullException(nameof(paymentTypes));
        }


        #region ITicketProvider

        /// <summary>
        /// Gets all tickets.
        /// </summary>
        /// <param name="user">The user principal.</param>
        /// <returns>The tickets.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="user"/> is <c>null</c>.</exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated.</para>
        /// </exception>
        public IQueryable<Ticket> GetAll(PortosPrincipal user)
        {
            // The null check must come first because RequireAuthentication is called on user.
            if (user == null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            // The repository itself is returned as an IQueryable, so filtering and execution
            // happen later in whoever enumerates it; this single authentication check is the only
            // gate.
            return tickets;
        }

        /// <summary>
        /// Gets all tickets.
        /// </summary>
        /// <param name="user">The user principal.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> that can be used to cancel the task.</param>
        /// <returns>The tickets.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="user"/> is <c>null</c>.</exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated.</para>
        /// </exception>
        /// <exception cref="StorageException"/>
        public Task<Ticket[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            // The same guard pair as the IQueryable overload: null user first, then
            // authentication.
            if (user == null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            // The repository task is returned without awaiting, so storage errors surface when the
            // caller awaits the result, not inside this method.
            return tickets.GetAll(cancellationToken);
        }

        /// <summary>
        /// Gets all tickets matching specified query.
        /// </summary>
        /// <param name="user">The user principal.</param>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> that can be used to cancel the task.</param>
        /// <returns>The tickets.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="user"/> is <c>null</c>.</exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated.</para>
        /// </exception>
        /// <exception cref="StorageException"/>
        public Task<IQueryResult<Ticket>> GetAll(PortosPrincipal user, TicketQuery query, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            // The query is passed unchanged to the repository, which does the paging and
            // filtering.
            return tickets.GetAll(query, cancellationToken);
        }

        /// <summary>
        /// Counts the tickets.
        /// </summary>
        /// <param name="user">The user principal.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> that can be used to cancel the task.</param>
        /// <returns>The count of tickets.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="user"/> is <c>null</c>.</exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated.</para>
        /// </exception>
        /// <exception cref="StorageException"/>
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            // Counts every stored ticket; no role or ownership check beyond authentication.
            return tickets.Count(cancellationToken);
        }

        /// <summary>
        /// Counts the tickets matching specified filter.
        /// </summary>
        /// <param name="user">The user principal.</param>
        /// <param name="filter">The filter to use.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> that can be used to cancel the task.</param>
        /// <returns>The count of tickets.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para><paramref name="user"/> is <c>null</c>.</para>
        /// </exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated.</para>
        /// </exception>
        /// <exception cref="StorageException"/>
        public Task<long> Count(PortosPrincipal user, TicketQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();

            // The filter goes straight to the repository count; as with the other reads, only
            // authentication is required.
            return tickets.Count(filter, cancellationToken);
        }

        /// <summary>
        /// Gets the ticket by its unique identifier.
        /// </summary>
        /// <param name="user">The user principal.</param>
        /// <param name="id">The unique identifier of the ticket.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> that can be used to cancel the task.</param>
        /// <returns>The ticket if it exists, otherwise the <c>null</c> value.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="user"/> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="id"/> is <c>null</c> or empty string.</exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated.</para>
        /// </exception>
        /// <exception cref="StorageException"/>
        public Task<Ticket> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Argument checks run before RequireAuthentication, so an empty id gives
            // ArgumentException even for an unauthenticated user.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));

            user.RequireAuthentication();

            // Unlike GetEditableTicketOrDefault, no role or RequireAccess check is made here, so
            // any authenticated user can read a ticket by id; a missing ticket yields null from
            // the repository.
            return tickets.Get(id, cancellationToken);
        }

        /// <summary>
        /// A single new ticket goes through the shared pipeline in Default mode, with
        /// ValidateOneTicketAsync for validation and CreateOneByOne, which calls the repository's
        /// single Create, as the saver.
        /// </summary>
        public Task<Ticket> Create(PortosPrincipal user, Ticket ticket, CancellationToken cancellationToken)
        {
            return SaveInternal(user, ticket, CreateOneByOne, cancellationToken);
        }

        /// <summary>
        /// Same as the single Create, but the saver is UpdateOrCreateOneByOne, so an existing
        /// stored ticket with the same id is updated instead of rejected.
        /// </summary>
        public Task<Ticket> UpdateOrCreate(PortosPrincipal user, Ticket ticket, CancellationToken cancellationToken)
        {
            return SaveInternal(user, ticket, UpdateOrCreateOneByOne, cancellationToken);
        }

        /// <summary>
        /// A batch create validates all tickets with ValidateTicketsAsync, which collects failures
        /// tagged by ticket index. It then hands the whole array to the repository's batch Create
        /// in Default mode.
        /// </summary>
        public Task<Ticket[]> Create(PortosPrincipal user, Ticket[] tickets, CancellationToken cancellationToken)
        {
            return SaveInternal(user, tickets, Default, ValidateTicketsAsync, this.tickets.Create, cancellationToken);
        }

        /// <summary>
        /// The caller's updateMode, for example Move, changes both the role checks in
        /// AuthorizeTicketDelta and the quantity rule applied to the merged delta in SaveInternal.
        /// </summary>
        public Task<Ticket[]> UpdateOrCreate(PortosPrincipal user, Ticket[] tickets, TicketsUpdateAction updateMode, CancellationToken cancellationToken)
        {
            return SaveInternal(user, tickets, updateMode, ValidateTicketsAsync, this.tickets.UpdateOrCreate, cancellationToken);
        }

        /// <summary>
        /// Wraps one ticket in a one-element array so it shares the batch pipeline; the per-ticket
        /// saver delegate is then run through ProcessOneByOne.
        /// </summary>
        private async Task<Ticket> SaveInternal(PortosPrincipal user, Ticket ticket, SaveTicketsDelegate @delegate, CancellationToken cancellationToken)
        {
            // The null is rejected before wrapping, so the exception names ticket instead of
            // failing deeper in the pipeline.
            if (ticket == null) throw new ArgumentNullException(nameof(ticket));

            var tickets = new Ticket[] { ticket };
            tickets = await SaveInternal(user, tickets, Default, ValidateOneTicketAsync, @delegate, cancellationToken);
            // The saver returns one ticket per input in order, so the first element is the stored
            // version of the given ticket.
            return tickets.First();
        }

        private Task ValidateOneTicketAsync(Ticket[] tickets, PortosPrincipal user, CancellationToken cancellationToken)
        {
            // Single throws unless the array holds exactly one ticket; the single-ticket
            // SaveInternal always builds such an array. A ValidationException passes up unchanged,
            // without the per-index tagging that ValidateTicketsAsync adds.
            var ticket = tickets.Single();
            return ValidateTicketAsync(ticket, user, cancellationToken);
        }

        /// <summary>
        /// The shared pipeline runs argument checks, the sale-environment check and validation,
        /// then the duplicate-id check and a lock on all known ids. Per ticket it builds a delta
        /// against the stored copy and authorizes it, then applies the quantity rules over the
        /// merged delta, stores the tickets and raises events. The array returned by
        /// saveTicketsDelegate is read in parallel with ticketDeltas, so it must hold the same
        /// number of tickets in input order.
        /// </summary>
        private async Task<Ticket[]> SaveInternal(
            PortosPrincipal user,
            Ticket[] tickets,
            TicketsUpdateAction updateMode,
            ValidateTicketsDelegate validateTicketsDelegate,
            SaveTicketsDelegate saveTicketsDelegate,
            CancellationToken cancellationToken)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (tickets == null) throw new ArgumentNullException(nameof(tickets));
            if (validateTicketsDelegate == null) throw new ArgumentNullException(nameof(validateTicketsDelegate));
            if (saveTicketsDelegate == null) throw new ArgumentNullException(nameof(saveTicketsDelegate));

            // The sale-environment requirement is checked before any validation or repository
            // access.
            user.RequireSaleEnvironment();
            // The identity snapshot is taken once and reused for every change event published
            // after the save.
            var userInfoIdentity = UserInfoIdentity.Create(user.Identity);
            // Validation runs before any lock is taken, so an invalid batch fails without waiting
            // on locks; AuthorizeTicketDelta validates each ticket again later, inside the lock.
            await validateTicketsDelegate(tickets, user, cancellationToken);
            int ticketsCount = tickets.Length;

            var ticketDeltas = new TicketDelta[ticketsCount];
            var mergedPluIdsQuantityDelta = new PluIdsQuantityDelta();
            // Only tickets that already carry an id are locked and checked for duplicates; tickets
            // without an id are new and have nothing to lock.
            var ticketIds = tickets
                .Where(t => t.Id != null)
                .Select(t => t.Id)
                .ToArray();

            // A batch naming the same stored ticket twice is rejected. For example ids "a", null,
            // "a" give ticketIds "a","a" and throw, while "a", null, null give just "a" and pass.
            if (ticketIds.ContainsDuplicate())
            {
                throw new ArgumentException("Duplicit ticket occurence.", nameof(tickets));
            }

            // The log text is built while the batch is processed and written only after the save
            // and events succeed; if any step throws, none of it is logged.
            var verboseInfo = new StringBuilder(500);

            // All known ids are locked together and held across delta building, the repository
            // save and event publishing. The using block releases them whether the method returns
            // or throws, and waiting is bounded by Constants.ResourceLockWaitTimeout.
            using (await resourceLocker.LockAllAsync<Ticket>(ticketIds, Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                verboseInfo.AppendLine($"'{user.Identity.UserName}'@'{user.Identity.DeviceName}' updating {tickets.Length} ticket(s) in '{updateMode}' mode:");

                // Deltas are built and authorized ticket by ticket before anything is saved, so an
                // authorization failure on any ticket aborts the whole batch with nothing stored.
                for (int i = 0; i < ticketsCount; i++)
                {
                    var ticket = tickets[i];
                    // GetTicketDelta reads the stored copy while the lock is held and throws if
                    // that copy is closed or not accessible to the user.
                    var ticketDelta = await GetTicketDelta(ticket, user, cancellationToken);
                    var itemsDelta = ticketDelta.ItemsDelta;

                    // The state label is picked in the order new, updated, deleted, and falls back
                    // to unknown when none of the flags is set.
                    verboseInfo.AppendLine($"Ticket {i + 1}/{ticketsCount}:")
                               .AppendFormat(" - state: '{0}'", ticketDelta.IsNew ? "new" : ticketDelta.IsUpdated ? "updated" : ticketDelta.IsDeleted ? "deleted" : "unknown")
                               .AppendLine()
                               .AppendLine(" - id: '" + ticket.Id)
                               .AppendLine(" - items before: ");

                    // Either side of a delta may be absent; for a ticket with no id,
                    // GetTicketDelta supplies no original, and an absent side is logged as (none).
                    if (ticketDelta.OriginalInstance != null)
                    {
                        foreach (var item in ticketDelta.OriginalInstance.Items)
                        {
                            verboseInfo.AppendLine($"    #{item.Id}: {item.Quantity.Amount}x '{item.Plu.Name}' (#{item.Plu.Code}, {item.Plu.StockName}), unit price: {item.UnitPriceBrutto.Amount}, discount rate: {item.DiscountRate}, comment: '{item.Comment}'");
                        }
                    }
                    else
                        verboseInfo.AppendLine("    (none)");

                    verboseInfo
                        .AppendLine(" - items after: ");

                    // The after list is taken from the delta's new instance and, like the before
                    // list, prints (none) when that instance is null.
                    if (ticketDelta.Instance != null)
                    {
                        foreach (var item in ticketDelta.Instance.Items)
                        {
                            verboseInfo.AppendLine($"    #{item.Id}: {item.Quantity.Amount}x '{item.Plu.Name}' (#{item.Plu.Code}, {item.Plu.StockName}), unit price: {item.UnitPriceBrutto.Amount}, discount rate: {item.DiscountRate}, comment: '{item.Comment}'");
                        }
                    }
                    else
                        verboseInfo.AppendLine("    (none)");

                    verboseInfo
                        .AppendLine(" - items delta: ");

                    // The item deltas are walked by index so each entry can be labelled j+1 of
                    // deltaCount in the log.
                    int deltaCount = itemsDelta.Count();
                    for (int j = 0; j < deltaCount; j++)
                    {
                        var delta = itemsDelta.ElementAt(j);
                        var originalItem = delta.OriginalInstance;
                        var item = delta.Instance;

                        verboseInfo.Append($"    - item delta {j + 1}/{deltaCount}")
                                   .AppendFormat(", state: {0}", delta.IsNew ? "new" : delta.IsUpdated ? "updated" : delta.IsDeleted ? "deleted" : "unknown")
                                   .AppendLine();

                        verboseInfo.Append("      old: ");
                        if (originalItem != null) verboseInfo.AppendLine($"#{originalItem.Id}: {originalItem.Quantity.Amount}x '{originalItem.Plu.Name}' (#{originalItem.Plu.Code}, {originalItem.Plu.StockName}), unit price: {originalItem.UnitPriceBrutto.Amount}, discount rate: {originalItem.DiscountRate}, comment: '{originalItem.Comment}'");
                        else verboseInfo.AppendLine("(none)");

                        verboseInfo.Append("      new: ");
                        if (item != null) verboseInfo.AppendLine($"#{item.Id}: {item.Quantity.Amount}x '{item.Plu.Name}' (#{item.Plu.Code}, {item.Plu.StockName}), unit price: {item.UnitPriceBrutto.Amount}, discount rate: {item.DiscountRate}, comment: '{item.Comment}'");
                        else verboseInfo.AppendLine("(none)");

                        // Each item entry ends with its quantity change and whether an order for
                        // it is still pending.
                        verboseInfo.AppendLine($"      delta: quantity = {delta.QuantityDelta}, order pending = {delta.IsOrderPending}.");
                    }

                    // Ticket-level roles are checked first, along with revalidation inside
                    // AuthorizeTicketDelta; item-level discount and negative-quantity roles
                    // follow.
                    await AuthorizeTicketDelta(ticketDelta, updateMode, user, cancellationToken);
                    AuthorizeItemsDelta(itemsDelta, user);

                    // Per-PLU quantity changes of this ticket are taken from its item delta.
                    var pluIdsQuantityDelta = itemsDelta.PluIdsQuantityDelta;

                    ticketDeltas[i] = ticketDelta;
                    // Changes from all tickets are merged, so the checks after the loop judge the
                    // batch as a whole. In Move mode, items taken from one ticket and added to
                    // another are expected to leave every merged entry at zero.
                    mergedPluIdsQuantityDelta.Merge(pluIdsQuantityDelta);
                }

                // The quantity rules below apply only when the merged delta holds some non-zero
                // change.
                if (mergedPluIdsQuantityDelta.ContainsQuantityChange)
                {
                    // Move mode must not change stock quantities overall. Each non-zero entry is
                    // written to the error log with its code and stock name, for example a move
                    // that takes 3 from one ticket but adds 2 to another, and a generic
                    // invalid-update message is thrown.
                    if (updateMode == TicketsUpdateAction.Move)
                    {
                        var message = new StringBuilder(150)
                            .AppendLine("In 'move' mode, zero quantity delta is expected. Delta contains following non-zero items:");

                        foreach (var e in mergedPluIdsQuantityDelta.Where(e => e.QuantityDelta != decimal.Zero))
                        {
                            message.AppendLine($"{e.QuantityDelta}x (#{e.PluId.Code}, {e.PluId.StockName})");
                        }

                        logger.LogError(message.ToString());

                        throw new InvalidOperationException(Messages.InvalidTicketsUpdate);
                    }

                    // Outside Move mode, a net decrease in the merged batch requires the Storno
                    // role. This is separate from the per-ticket check in AuthorizeItemsDelta for
                    // quantities changed to negative values.
                    if (mergedPluIdsQuantityDelta.ContainsNegativeQuantityChange)
                    {
                        user.RequireRole(Roles.Storno);
                    }
                }

                try
                {
                    // The saver replaces the local array with the stored instances, which the
                    // event loop then pairs with the deltas by index.
                    tickets = await saveTicketsDelegate(tickets, cancellationToken);
                }
                catch (StorageException ex)
                {
                    // Storage failures are converted by ValidationHelper.ConvertInnerExceptions
                    // and rethrown; the using block still releases the locks.
                    throw ValidationHelper.ConvertInnerExceptions(ex);
                }

                // Events are raised only after the whole batch is stored, one ticket at a time in
                // input order.
                for (int i = 0; i < ticketsCount; i++)
                {
                    var ticket = tickets[i];
                    var ticketDelta = ticketDeltas[i];
                    // The change event combines the stored ticket, the identity captured before
                    // locking, and the update mode.
                    var changeEvent = ticketDelta.GetTicketChangedEvent(ticket, userInfoIdentity, updateMode);
                    EventAggregator.Publish(changeEvent);

                    ticketDelta.GetResourceChangeAction();
                    // The change action is derived from the delta's state and is raised both as a
                    // local resource event and through the notification service under the
                    // "tickets" resource name.
                    ResourceChangeAction action = DeltaExtensions.GetResourceChangeAction<Ticket>(ticketDelta);
                    RaiseResourceChangedEvent(user, action, ticket);
                    // Notifications are awaited one by one while the locks are still held.
                    await NotificationService.RaiseResourceChangedAsync(user, "tickets", action, ticket, cancellationToken);
                }

                // The log of before, after and delta items is written only once every ticket has
                // been stored and announced.
                logger.LogInformation(verboseInfo.ToString());

                return tickets;
            }
        }

        public async Task<Ticket> Delete(PortosPrincipal user, string ticketId, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (string.IsNullOrEmpty(ticketId))
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(ticketId));

            // The delete role and the sale environment are required before the ticket is even
            // read.
            user.RequireRole(Roles.TicketDelete);
            user.RequireSaleEnvironment();
            var userInfoIdentity = UserInfoIdentity.Create(user.Identity);

            // The ticket is read and authorised before the lock, and is read again inside the lock
            // before the delete works by id.
            var ticket = await GetEditableOpenedTicketOrDefault(ticketId, user, cancellationToken);

            // A ticket that is missing or not editable yields null instead of an exception, and
            // that null is returned to the caller.
            if (ticket != null)
            {
                // The quantity change of removing every item of the stored ticket is computed; if
                // it holds a negative change, Storno is required. This check uses the copy read
                // before the lock.
                bool containsNegativeQuantityChange = TicketItemsDelta.FromDeletedTicket(ticket.Items).HasNegativeQuantityChange;

                if (containsNegativeQuantityChange)
                {
                    user.RequireRole(Roles.Storno);
                }

                // This lock is keyed by the ticket instance, while Close locks by the id string.
                using (await resourceLocker.LockAsync(ticket, Constants.ResourceLockWaitTimeout, cancellationToken))
                {
                    // The second read inside the lock can find the ticket gone or closed. A
                    // vanished ticket turns into null and skips the delete, and a closed one
                    // throws from GetEditableOpenedTicketOrDefault.
                    ticket = await GetEditableOpenedTicketOrDefault(ticketId, user, cancellationToken);
                    ticket = ticket == null ? null : await tickets.Delete(ticket.Id, cancellationToken);

                    if (ticket != null)
                    {
                        // The delta is built with no new instance and the deleted ticket as
                        // original, so the event describes a removal; null is passed as the
                        // current ticket, and the mode is Default.
                        var ticketDelta = new TicketDelta(null, ticket);
                        var changeEvent = ticketDelta.GetTicketChangedEvent(null, userInfoIdentity, Default);
                        EventAggregator.Publish(changeEvent);
                        // Only a deleted notification is sent here; no local resource-changed
                        // event is raised, unlike the save pipeline.
                        await NotificationService.RaiseResourceDeletedAsync(user, "tickets", ticket, cancellationToken);
                    }
                }
            }

            return ticket;
        }

        /// <exception cref="InvalidOperationException">
        /// <para>Fiscal name is not properly specified.</para>
        /// <para>-or-</para>
        /// <para>Fiscal device is busy.</para>
        /// <para>-or-</para>
        /// <para>Ticket has unprocessed orders.</para>
        /// </exception>
        public async Task<Ticket> Close(PortosPrincipal user, string ticketId, TicketCloseContext closeContext, CancellationToken cancellationToken)
        {
            // Close runs under a lock on the ticket id. Checks, credit calculation and the fiscal
            // print come first, and repository writes follow. After the device has closed the
            // receipt, storage calls use CancellationToken.None, so caller cancellation cannot
            // stop the daily sales report, ticket, customer and stock transfer writes part way.
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (string.IsNullOrEmpty(ticketId))
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(ticketId));

            if (closeContext == null)
                throw new ArgumentNullException(nameof(closeContext));

            // TicketClose is the base role; TicketCloseAny and TicketCloseAs are added below
            // depending on whose ticket it is and who is named as employee.
            user.RequireRole(Roles.TicketClose);
            user.RequireSaleEnvironment();
            var userInfoIdentity = UserInfoIdentity.Create(user.Identity);
            // userInfoIdentity supplies user and device names for logs and close info; userInfo is
            // compared against ticket and context employees.
            var userInfo = UserInfo.Create(user.Identity);

            using (await resourceLocker.LockAsync<Ticket>(ticketId, Constants.ResourceLockWaitTimeout, cancellationToken))
            {
                // A missing ticket leads to the not-found ArgumentException below, while a closed
                // one already throws InvalidOperationException inside
                // GetEditableOpenedTicketOrDefault.
                var ticket = await GetEditableOpenedTicketOrDefault(ticketId, user, cancellationToken);

                if (ticket == null)
                {
                    throw new ArgumentException(
                        Resources.Messages.TicketNotFoundFormat.FormatWith(ticketId),
                        nameof(ticketId));
                }

                // Closing a ticket owned by another employee needs TicketCloseAny.
                if (ticket.Employee != userInfo)
                {
                    user.RequireRole(Roles.TicketCloseAny);
                }

                ticket.ThrowIfCannotBeClosed();

                // The domestic currency is fetched before anything is printed, so a missing
                // currency fails before the fiscal device is touched; its label is later used for
                // a new daily sales report.
                Models.Currency domesticCurrency = await currencies.GetDomestic(cancellationToken);

                if (domesticCurrency == null)
                    throw new InvalidOperationException(Resources.Messages.DomesticCurrencyNotFound);

                // With no employee in the context the caller closes as themselves; naming someone
                // else needs TicketCloseAs. The ticket's employee is set before printing, so the
                // device and the stored ticket both carry it.
                var employee = closeContext.Employee ?? userInfo;
                if (employee != userInfo)
                {
                    user.RequireRole(Roles.TicketCloseAs);
                }
                ticket.Employee = employee;

                // The customer lock lives outside the try so the finally block can release it on
                // every path; creditSummary is logged only after the customer is saved.
                IDisposable customerLock = null;
                string creditSummary = null;

                try
                {
                    Customer customer = null;
                    // With no customer or no card id on the ticket, the whole credit and footer
                    // step is skipped.
                    string cardId = ticket.Customer?.CardId;

                    if (!string.IsNullOrEmpty(cardId))
                    {
                        // The customer is locked by card id and stays locked until the finally
                        // block, across the fiscal print and the ticket save.
                        customerLock = await resourceLocker.LockAsync<Customer>(cardId, Constants.ResourceLockWaitTimeout, cancellationToken);
                        customer = await customers.GetByCardId(cardId, CancellationToken.None);

                        if (customer != null)
                        {
                            Money? creditBonus = null;
                            // The credit change starts from the netto total of Credit-type items.
                            // With a non-zero rate, a bonus equal to the whole ticket's netto
                            // total times the rate is added. For example, Credit items of 10, a
                            // total of 50 and a rate of 0.02 give a bonus of 1 and a change of 11.
                            Money creditDelta = ticket.GetTotalAmountNetto(PluType.Credit);
                            decimal creditRate = customer.CreditRate;

                            if (creditRate != decimal.Zero)
                            {
                                creditBonus = ticket.TotalAmountNetto * creditRate;
                                creditDelta += creditBonus.Value;
                            }

                            // The footer starts with a line holding the customer's name taken from
                            // the ticket.
                            string footerText = "Zákazník: " + ticket.Customer.Name + Environment.NewLine;
                            Money credit = customer.Credit;
                            // Only a non-zero change updates the balance, fills creditSummary and
                            // keeps the customer for saving.
                            bool isCreditChanged = creditDelta.Amount != decimal.Zero;

                            if (isCreditChanged)
                            {
                                credit += creditDelta;

                                // A balance that would fall below zero stops the close before
                                // printing; for example a change of -8 against a credit of 5 gives
                                // -3 and throws.
                                if (credit.Amount < decimal.Zero)
                                    throw new InvalidOperationException(string.Format(Resources.Messages.CustomerInsufficientCreditBalanceFormat, creditDelta, customer.Credit));

                                // The summary is built before customer.Credit is overwritten, so
                                // it can show both the old and the new balance.
                                creditSummary = $"User '{userInfoIdentity.UserName}' from device '{userInfoIdentity.DeviceName}' closed ticket (ticket name: '{ticket.Name}') with customer (card ID: '{cardId}') resulting in customer credit change from {customer.Credit} to {credit}.";
                                customer.Credit = credit;

                                // The bonus line is added only for a positive bonus; with a zero
                                // rate creditBonus stays null and no line is added.
                                if (creditBonus.HasValue && creditBonus.Value.Amount > decimal.Zero)
                                {
                                    footerText += string.Format("Vďaka tomuto nákupu ste na Váš zákaznícky účet získali {0}.", creditBonus.Value) + Environment.NewLine;
                                }
                            }

                            // The remaining-credit line is added whenever the resulting balance is
                            // non-zero, even if it did not change.
                            if (credit.Amount != decimal.Zero)
                            {
                                footerText += string.Format("Zostávajúci kredit: {0}", credit) + Environment.NewLine;
                            }

                            // A fiscal ticket section is created when missing so the footer can be
                            // attached; after this, the fiscal ticket used for printing is set
                            // whenever a customer was found.
                            if (closeContext.Fiscal.Ticket == null)
                            {
                                closeContext.Fiscal.Ticket = new TicketCloseContextFiscalTicket();
                            }

                            var originalFooterText = closeContext.Fiscal.Ticket.FormOptions.FooterText;
                            // The customer footer goes before any footer text already supplied;
                            // because footerText ends with a newline, one more newline leaves an
                            // empty line between them.
                            closeContext.Fiscal.Ticket.FormOptions.FooterText = (ReceiptText)(string.IsNullOrEmpty((string)originalFooterText)
                                ? footerText
                                : footerText + Environment.NewLine + (string)originalFooterText);

                            // When the credit is unchanged the customer is dropped, so no customer
                            // save or update event happens later.
                            if (!isCreditChanged)
                            {
                                customer = null;
                            }
                        }
                    }

                    // An empty fiscal name throws ArgumentNullException here; otherwise a role is
                    // required when the name differs from the default found for the ticket.
                    await AuthorizeFiscalName(user, ticket, closeContext.Fiscal.Name, cancellationToken);

                    IFiscalDevice device;
                    try
                    {
                        device = await fiscalDeviceProvider.GetFiscalDeviceAsync(closeContext.Fiscal.Name, cancellationToken);
                    }
                    catch (Exception ex)
                    {
                        // Any failure to obtain the device becomes InvalidOperationException with
                        // the same message, keeping the original as the inner exception.
                        throw new InvalidOperationException(ex.Message, ex);
                    }

                    IFiscalClosedRecordInfo closeTicketInfo = null;
                    // The ticket must have no order below accepted status; this is checked after
                    // the device is obtained but before anything is printed.
                    if (!await orderService.HasAtLeastAcceptedOrders(user, ticket.Id, cancellationToken))
                        throw new InvalidOperationException(Resources.Messages.TicketHasUnprocessedOrders);

                    try
                    {
                        var fiscalTicket = closeContext.Fiscal.Ticket;
                        FiscalDeviceCloseTicketContextTicket contextTicket;
                        Models.Settings options;

                        // A fiscal ticket section supplies its form, form options and the
                        // context's options; without one, default form options and default
                        // settings are used.
                        if (fiscalTicket != null)
                        {
                            contextTicket = new FiscalDeviceCloseTicketContextTicket(fiscalTicket.Form, fiscalTicket.FormOptions);
                            options = closeContext.Fiscal.Options;
                        }
                        else
                        {
                            contextTicket = new FiscalDeviceCloseTicketContextTicket(new PrintTicketFormOptions());
                            options = new Models.Settings();
                        }

                        var ticketCloseContext = new FiscalDeviceCloseTicketContext(contextTicket, options);
                        // At this point nothing has been written to the repositories; any device
                        // failure is wrapped in FiscalException carrying the fiscal name and the
                        // device's message.
                        closeTicketInfo = await device.CloseTicketAsync(ticket, ticketCloseContext, cancellationToken);
                    }
                    catch (Exception ex)
                    {
                        throw new FiscalException(Resources.Messages.FiscalWasUnableToCloseTicketFormat.FormatWith(closeContext.Fiscal.Name, ex.Message), ex);
                    }

                    // The daily sales report is looked up by fiscal name, report number and fiscal
                    // memory serial number from the device's close record.
                    uint dsrNumber = closeTicketInfo.DailySalesReportNumber;
                    string fiscalMemorySN = closeTicketInfo.FiscalMemorySerialNumber;
                    var dsr = await dsrs.Get(closeContext.Fiscal.Name, dsrNumber, fiscalMemorySN, CancellationToken.None);

                    if (dsr == null)
                    {
                        // A missing report is created from the close record, stamped with the
                        // domestic currency label, validated, stored, and announced locally and
                        // through notifications.
                        dsr = DailySalesReport.Create(dsrNumber, fiscalMemorySN, closeTicketInfo.RecordCloseDate, domesticCurrency.Label, closeContext.Fiscal.Name);
                        ValidationHelper.Validate<DailySalesReport, DailySalesReportValidator>(dsr);
                        dsr = await dsrs.UpdateOrCreate(dsr, CancellationToken.None);
                        RaiseResourceCreatedEvent(user, dsr);
                        await NotificationService.RaiseResourceCreatedAsync(user, "dailySalesReports", dsr, cancellationToken);
                    }

                    string deviceName = userInfoIdentity.DeviceName;
                    var ticketCloseInfo = new TicketCloseInfo(closeTicketInfo, deviceName, closeContext.Fiscal.Name);
                    // The close info combines the device record, the caller's device name and the
                    // fiscal name; ticket.Close applies it to the ticket before it is stored.
                    ticket.Close(ticketCloseInfo);

                    try
                    {
                        ticket = await tickets.UpdateOrCreate(ticket, CancellationToken.None);
                    }
                    catch (DuplicateKeyException ex)
                    {
                        // A duplicate key while storing the closed ticket is turned into a
                        // validation exception; the receipt has already been closed on the device
                        // by then.
                        throw ex.ToValidationException();
                    }

                    // The customer is saved only when its credit changed, and the credit summary
                    // is logged after that save.
                    if (customer != null)
                    {
                        customer = await customers.UpdateOrCreate(customer, CancellationToken.None);
                        RaiseResourceUpdatedEvent(user, customer);
                        await NotificationService.RaiseResourceUpdatedAsync(user, "customers", customer, cancellationToken);
                        logger.LogInformation(creditSummary);
                    }

                    // All VAT rates are fetched and passed to the factory that builds the sale
                    // stock transfer from the closed ticket.
                    Vat[] vats = await this.vats.GetAll(CancellationToken.None);

                    try
                    {
                        var stockTransfer = await stockTransferFactory.CreateStockTransfer(ticket, vats, userInfo, CancellationToken.None);

                        // An empty transfer is not stored.
                        if (!stockTransfer.IsEmpty)
                        {
                            await stockTransferService.Create(user, stockTransfer, CancellationToken.None);
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        // Factory or service InvalidOperationExceptions are rethrown with a prefix
                        // saying the sale stock transfer could not be created; the ticket is
                        // already stored as closed at that point.
                        throw new InvalidOperationException("Sale stock transfer cannot be created: " + ex.Message, ex);
                    }

                    // Update events for the ticket are raised last, after every write has
                    // succeeded.
                    RaiseResourceUpdatedEvent(user, ticket);
                    await NotificationService.RaiseResourceUpdatedAsync(user, "tickets", ticket, cancellationToken);
                    return ticket;
                }
                finally
                {
                    // The customer lock is released here, inside the using block, so it is freed
                    // before the ticket lock.
                    customerLock?.Dispose();
                }
            }
        }

        /// <exception cref="InvalidOperationException">
        /// <para>Fiscal device is busy.</para>
        /// </exception>
        public async Task PrintPreliminaryTicket(PortosPrincipal user, string ticketId, PrintPreliminaryTicketContext context, CancellationToken cancellationToken)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            if (context == null)
                throw new ArgumentNullException(nameof(context));

            // No lock is taken for a preliminary print; only the sale environment and the
            // TicketPrintPreliminary role are required.
            user.RequireSaleEnvironment();
            user.RequireRole(Roles.TicketPrintPreliminary);

            var userInfo = UserInfo.Create(user.Identity);

            // The plain editable lookup is used, so closed tickets can also be printed; an empty
            // ticketId throws ArgumentNullException inside that helper.
            var ticket = await GetEditableTicketOrDefault(ticketId, user, cancellationToken);

            if (ticket == null)
            {
                throw new ArgumentException(
                    Resources.Messages.TicketNotFoundFormat.FormatWith(ticketId),
                    nameof(ticketId));
            }

            var orderEndpointName = context.OrderEndpointName;

            // The order endpoint name is required; the error names context because the name
            // travels inside it.
            if (string.IsNullOrEmpty(orderEndpointName))
                throw new ArgumentException($"Order endpoint name is not specified.", nameof(context));

            IOrderEndpointDevice device;
            try
            {
                device = await orderEndpointManager.GetActiveDevice(orderEndpointName, cancellationToken);
            }
            catch (ArgumentException ex) when (ex.ParamName == "orderEndpointName")
            {
                // Only an ArgumentException whose parameter is orderEndpointName is mapped to
                // printer-not-found; other failures from the manager pass through unchanged.
                throw new InvalidOperationException(Messages.PrinterNotFoundFormat.FormatWith(orderEndpointName));
            }

            // The preliminary ticket is sent to the active device of that endpoint together with
            // the caller's user info.
            await device.PrintPreliminaryTicketAsync(ticket, userInfo, cancellationToken);
        }

        #endregion ITicketProvider


        private Task<Ticket[]> CreateOneByOne(Ticket[] tickets, CancellationToken cancellationToken)
        {
            // Binds the repository's single-ticket Create to the one-by-one loop so it matches
            // SaveTicketsDelegate.
            return ProcessOneByOne(tickets, this.tickets.Create, cancellationToken);
        }

        private Task<Ticket[]> UpdateOrCreateOneByOne(Ticket[] tickets, CancellationToken cancellationToken)
        {
            // Binds the repository's single-ticket UpdateOrCreate the same way.
            return ProcessOneByOne(tickets, this.tickets.UpdateOrCreate, cancellationToken);
        }

        [SuppressMessage("ReSharper", "RedundantJumpStatement")]
        private async Task<Ticket[]> ProcessOneByOne(Ticket[] tickets, SaveTicketDelegate @delegate, CancellationToken cancellationToken)
        {
            if (tickets == null)
                throw new ArgumentNullException(nameof(tickets));

            // Cancellation is checked once before the loop; after that the token is only passed to
            // each save.
            cancellationToken.ThrowIfCancellationRequested();
            var result = new Ticket[tickets.Length];

            // Tickets are saved one after another in input order, and the first failure stops the
            // loop; tickets saved before it are not undone here.
            for (int i = 0; i < tickets.Length; i++)
            {
                try
                {
                    var createdTicket = await @delegate(tickets[i], cancellationToken);
                    result[i] = createdTicket;
                }
                catch (DuplicateKeyException ex)
                {
                    // A duplicate key becomes a validation exception; other exceptions propagate
                    // unchanged.
                    throw ex.ToValidationException();
                }
            }

            // The results keep the input order, which SaveInternal relies on to pair them with
            // their deltas.
            return result;
        }

        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="id"/> is <c>null</c> or empty string.</para>
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// <para>Ticket was closed.</para>
        /// </exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated.</para>
        /// </exception>
        /// <exception cref="StorageException"/>
        private async Task<Ticket> GetEditableOpenedTicketOrDefault(string id, PortosPrincipal user, CancellationToken cancellationToken)
        {
            // A missing ticket is returned as null, while a stored but closed ticket throws
            // TicketClosed, so callers can tell not found from not editable.
            var ticket = await GetEditableTicketOrDefault(id, user, cancellationToken);

            if (ticket?.IsClosed ?? false)
                throw new InvalidOperationException(Messages.TicketClosed);

            return ticket;
        }

        /// <summary>
        /// Returns ticket, which is editable by the specified user. Editability depends on user's role.
        /// </summary>
        /// <exception cref="ArgumentNullException">
        /// <para><paramref name="id"/> is <c>null</c> or empty string.</para>
        /// </exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated.</para>
        /// </exception>
        /// <exception cref="StorageException"/>
        private async Task<Ticket> GetEditableTicketOrDefault(string id, PortosPrincipal user, CancellationToken cancellationToken)
        {
            // Both null and empty ids throw ArgumentNullException here.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            var ticket = await tickets.Get(id, cancellationToken);

            // Users with TicketUpdateAny skip the per-ticket access check; others must pass
            // RequireAccess for the stored ticket. A missing ticket returns null with no access
            // check.
            if (ticket != null && !user.IsInRole(Roles.TicketUpdateAny))
            {
                user.RequireAccess(ticket);
            }

            return ticket;
        }

        private async Task<TicketDelta> GetTicketDelta(Ticket ticket, PortosPrincipal user, CancellationToken cancellationToken)
        {
            Ticket originalTicket = null;

            // A ticket without an id is compared against no original, so its delta counts as new.
            if (ticket.Id.IsNotNullNorEmpty())
            {
                // With an id, the stored copy must be editable and open; an id with no stored
                // ticket also gives a null original.
                originalTicket = await GetEditableOpenedTicketOrDefault(ticket.Id, user, cancellationToken);
            }

            return new TicketDelta(ticket, originalTicket);
        }

        /// <exception cref="ValidationException">
        /// <para>Ticket belongs to an unknown customer.</para>
        /// </exception>
        private async Task AuthorizeTicketDelta(TicketDelta ticketDelta, TicketsUpdateAction updateMode, PortosPrincipal user, CancellationToken cancellationToken)
        {
            // The base role comes from the delta state: create, update or delete. A delta in none
            // of these states throws.
            var ticket = ticketDelta.Instance;
            bool isEmployeeChangedFrom = false;
            bool isEmployeeChangedTo = false;
            bool isNameChanged = false;

            Roles requiredRole;
            if (ticketDelta.IsNew)
            {
                requiredRole = Roles.TicketCreate;
            }
            else if (ticketDelta.IsUpdated)
            {
                // Name and employee changes are only examined for updated tickets.
                isNameChanged = ticketDelta.IsNameChanged;

                if (ticketDelta.IsEmployeeChanged)
                {
                    var userInfo = UserInfo.Create(user.Identity);
                    // Moving the ticket away from the caller counts as a handover and moving it to
                    // the caller as a takeover. They are checked in that order, so only one of the
                    // two roles is demanded.
                    isEmployeeChangedFrom = ticketDelta.IsEmployeeChangedFrom(userInfo);
                    isEmployeeChangedTo = ticketDelta.IsEmployeeChangedTo(userInfo);
                }

                requiredRole = Roles.TicketUpdate;
            }
            else if (ticketDelta.IsDeleted)
            {
                requiredRole = Roles.TicketDelete;
            }
            else
            {
                throw new InvalidOperationException("Unknown ticket delta state.");
            }

            user.RequireRole(requiredRole);

            if (isNameChanged)
            {
                user.RequireRole(Roles.TicketRename);
            }

            if (isEmployeeChangedFrom)
            {
                user.RequireRole(Roles.TicketHandover);
            }
            else if (isEmployeeChangedTo)
            {
                user.RequireRole(Roles.TicketTakeover);
            }

            // Changing the ticket's customer needs TicketSetCustomer.
            if (ticketDelta.IsCustomerChanged)
            {
                user.RequireRole(Roles.TicketSetCustomer);
            }

            // Without TicketSetDiscount, a ticket discount change is allowed only when it matches
            // the active customer's own rate. For example, a customer rate of 0.05 with the ticket
            // set to 0.05 passes, while 0.10 demands the missing role and fails.
            if (ticketDelta.IsDiscountRateChanged && !user.IsInRole(Roles.TicketSetDiscount))
            {
                var cardId = ticket.Customer.CardId;
                var customer = await customers.GetByCardId(cardId, cancellationToken);

                if (customer == null || !customer.IsActive)
                {
                    // A missing or inactive customer for the ticket's card id fails validation on
                    // the Customer member.
                    throw new MemberValidationFailure("Customer", ValidationMessages.CustomerDoesNotExistOrIsInactive).ToValidationException(ticket);
                }
                else if (ticket.DiscountRate != customer.DiscountRate)
                {
                    user.RequireRole(Roles.TicketSetDiscount);
                }
            }

            #region Move ticket

            if (updateMode == TicketsUpdateAction.Move)
            {
                // In Move mode a new ticket that receives items counts as a split.
                if (ticketDelta.IsNew && !ticketDelta.Instance.IsEmpty)
                {
                    user.RequireRole(Roles.TicketSplit);
                }

                // An updated ticket that gains new items in Move mode counts as a merge.
                if (ticketDelta.IsUpdated && ticketDelta.ItemsDelta.HasNewItems)
                {
                    user.RequireRole(Roles.TicketMerge);
                }

                // Deleting a ticket that still had items in Move mode also counts as a merge.
                if (ticketDelta.IsDeleted && !ticketDelta.OriginalInstance.IsEmpty)
                {
                    user.RequireRole(Roles.TicketMerge);
                }
            }

            #endregion Move ticket

            // Validation runs again here on the new instance, now while SaveInternal holds the
            // lock.
            await ValidateTicketAsync(ticket, user, cancellationToken);
        }

        private static void AuthorizeItemsDelta(TicketItemsDelta itemsDelta, PortosPrincipal user)
        {
            if (itemsDelta == null) throw new ArgumentNullException(nameof(itemsDelta));
            if (user == null) throw new ArgumentNullException(nameof(user));

            #region Authorize item discount change

            // Any item-level discount change needs TicketSetDiscount, independent of the
            // ticket-level discount rule.
            if (itemsDelta.HasDiscountChange)
            {
                user.RequireRole(Roles.TicketSetDiscount);
            }

            #endregion

            #region Authorize items quantity change

            // Any item whose quantity is changed to a negative value needs Storno for this ticket
            // alone, even if the merged batch has no net decrease.
            if (itemsDelta.ContainsQuantityChangeToNegativeValue)
            {
                user.RequireRole(Roles.Storno);
            }

            #endregion
        }

        /// <exception cref="InvalidOperationException">
        /// <para>Default fiscal name is not properly configured.</para>
        /// </exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated nor anonymous.</para>
        /// </exception>
        private async Task AuthorizeFiscalName(PortosPrincipal user, Ticket ticket, string fiscalName, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (user == null) throw new ArgumentNullException(nameof(user));
            if (ticket == null) throw new ArgumentNullException(nameof(ticket));
            // An empty fiscal name throws ArgumentNullException, although the name is a string
            // argument.
            if (string.IsNullOrEmpty(fiscalName)) throw new ArgumentNullException(nameof(fiscalName));

            string defaultFiscalName = null;

            user.RequireAuthentication();

            #region Get default fiscal name from zone, if exists

            // The default fiscal name comes first from the zone of the ticket's location; a ticket
            // without a location or a zone without a default falls through.
            if (ticket.Location.HasValue)
            {
                var zoneName = ticket.Location.Value.ZoneName;
                var zone = await zones.GetByName(zoneName, cancellationToken);
                defaultFiscalName = zone?.DefaultFiscalName;
            }

            #endregion

            #region Get default fiscal name from user profile, if not determined from the zone

            if (string.IsNullOrEmpty(defaultFiscalName))
            {
                // The fallback is the DefaultFiscalName setting of the caller's device profile.
                var profileContext = await userProfileProvider.Get(user.Identity.UserName, user.Identity.DeviceName, cancellationToken);
                defaultFiscalName = profileContext.Device.Settings.GetAsOrDefault<string>("DefaultFiscalName");
            }

            #endregion

            // Authorization condition:
            //   Default fiscal name is specified and target fiscal name is different.
            // To determine default fiscal device name, in this authorization order applies:
            //   1. default fiscal name in ticket zone settings
            //   2. default fiscal name in user profile settings
            if (!string.IsNullOrEmpty(defaultFiscalName) && fiscalName != defaultFiscalName)
            {
                // The names are compared with ordinal, case-sensitive string equality. For
                // example, a default of F1 and a target of F2 need TicketCloseToAnyFiscal, while
                // no default anywhere allows any fiscal device.
                user.RequireRole(Roles.TicketCloseToAnyFiscal);
            }
        }

        /// <summary>
        /// Every ticket is validated and the failures are collected instead of stopping at the
        /// first. Each failure is tagged with its ticket index through ToItemFailure, and all of
        /// them are thrown together in one ValidationException.
        /// </summary>
        private async Task ValidateTicketsAsync(Ticket[] tickets, PortosPrincipal user, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var validationErrors = new List<MemberValidationFailure>();

            for (int i = 0; i < tickets.Length; i++)
            {
                try
                {
                    // Each ticket contributes failures only from its first check that throws;
                    // non-validation exceptions stop the whole loop at once.
                    await ValidateTicketAsync(tickets[i], user, cancellationToken);
                }
                catch (ValidationException ex)
                {
                    foreach (var memberValidationFailure in ex.ValidationResult.Errors)
                    {
                        var itemValidationFailure = memberValidationFailure.ToItemFailure(i);
                        validationErrors.Add(itemValidationFailure);
                    }
                }
            }

            var validationResult = ValidationResult.Create(validationErrors);

            if (validationResult.HasErrors)
            {
                // For example, if tickets 0 and 2 fail, the single exception carries failures
                // tagged with both indexes and the whole array.
                throw new ValidationException(validationResult, tickets);
            }
        }

        private async Task ValidateTicketAsync(Ticket ticket, PortosPrincipal user, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Checks run in this order: model rules, location, payments, items. Each stage throws,
            // so later stages are skipped once one fails.
            ticket.ValidateAndThrow();
            await ValidateTicketLocation(ticket, cancellationToken);
            await ValidateTicketPayments(ticket, cancellationToken);
            await ValidateTicketItems(ticket, user, cancellationToken);
        }

        private async Task ValidateTicketLocation(Ticket ticket, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var location = ticket.Location;

            // A ticket without a location needs no zone or table check.
            if (!location.HasValue) return;

            var ticketLocation = location.Value;
            var zone = await zones.GetByName(ticketLocation.ZoneName, cancellationToken);

            if (zone == null)
            {
                var message = Resources.Messages.ZoneDoesNotExistFormat.FormatWith(ticketLocation.ZoneName);
                throw new MemberValidationFailure(nameof(Ticket.Location), message).ToValidationException(ticket);
            }

            // The zone must exist and contain a table with the location's table name; either
            // failure is reported on the Location member.
            if (!zone.HasTableWithName(ticketLocation.TableName))
            {
                var message = Resources.Messages.TableDoesNotExistInZoneFormat.FormatWith(ticketLocation.TableName, ticketLocation.ZoneName);
                throw new MemberValidationFailure(nameof(Ticket.Location), message).ToValidationException(ticket);
            }
        }

        /// <summary>
        /// Validates ticket.
        /// </summary>
        /// <exception cref="ValidationException">
        /// <para><paramref name="ticket"/> does not pass validation.</para>
        /// </exception>
        /// <exception cref="OperationCanceledException">
        /// <para><paramref name="cancellationToken"/> is set.</para>
        /// </exception>
        private async Task ValidateTicketPayments(Ticket ticket, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Tickets without payments skip both repository lookups.
            if (ticket.HasPayments)
            {
                // Get currencies
                Models.Currency[] currencies = await this.currencies.GetAll(cancellationToken);
                // Currencies are matched by label across every stored currency, with no active
                // filter.
                string[] currencyLabels = currencies.Select(c => c.Label).ToArray();

                // Get active payment types
                var paymentTypeQuery = new PaymentTypeQuery();
                // Payment types are limited to active ones, so a payment with an inactive type
                // number fails.
                paymentTypeQuery.Filter.IsActive.Equal(true);
                var paymentTypes = await this.paymentTypes.GetAll(paymentTypeQuery, cancellationToken);
                byte[] paymentTypeNumbers = paymentTypes.Items.Select(p => p.Number).ToArray();

                // Validate payments
                foreach (var payment in ticket.Payments)
                {
                    // The first payment that fails either check throws, and later payments are not
                    // inspected.
                    if (!currencyLabels.Contains(payment.Amount.CurrencyLabel))
                    {
                        throw new MemberValidationFailure("Payments", ValidationMessages.TicketPaymentCurrencyNotFound).ToValidationException(ticket);
                    }

                    if (!paymentTypeNumbers.Contains(payment.PaymentType.Number))
                    {
                        throw new MemberValidationFailure("Payments", ValidationMessages.TicketPaymentContainsInactivePaymentType).ToValidationException(ticket);
                    }
                }
            }
        }

        /// <summary>
        /// Validates ticket items.
        /// </summary>
        /// <exception cref="ValidationException">
        /// <para><paramref name="ticket"/> does not pass validation.</para>
        /// </exception>
        /// <exception cref="OperationCanceledException">
        /// <para><paramref name="cancellationToken"/> is set.</para>
        /// </exception>
        /// <exception cref="Security.AuthenticationException">
        /// <para><paramref name="user"/> is not authenticated nor anonymous.</para>
        /// </exception>
        private async Task ValidateTicketItems(Ticket ticket, PortosPrincipal user, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Empty tickets skip the quantity and order endpoint checks, including the profile
            // lookup.
            if (!ticket.IsEmpty)
            {
                user.RequireAuthentication();
                var items = ticket.Items;

                #region Authorize max quantity

                var profileContext = await userProfileProvider.Get(user.Identity.UserName, user.Identity.DeviceName, cancellationToken);
                var settingsMaxQuantity = profileContext.Device.Settings.GetAsOrDefault<decimal>("MaxQuantity");

                // A MaxQuantity of zero, which is also the value when the setting is absent,
                // disables the limit. The comparison is strict: with a limit of 10, a quantity of
                // 10 passes and 12 fails.
                if (settingsMaxQuantity != decimal.Zero && items.Any(i => i.Quantity.Amount > settingsMaxQuantity))
                {
                    var message = ValidationMessages.TicketItemMaxQuantityExceededFormat.FormatWith(settingsMaxQuantity);
                    throw new MemberValidationFailure("Items", message).ToValidationException(ticket);
                }

                #endregion

                #region Check defined order endpoints

                // The order endpoint names used by the items are checked only when at least one is
                // present.
                var ticketItemOrderEndpointNames = items.GetOrderEndpointNames();

                if (ticketItemOrderEndpointNames.Length != 0)
                {
                    var orderEndpointsQuery = new OrderEndpointQuery();
                    // The query has no filter set, so it asks for all stored order endpoints.
                    var orderEndpointsResult = await orderEndpoints.GetAll(orderEndpointsQuery, cancellationToken);

                    var orderEndpointNames = orderEndpointsResult.Items.Select(o => o.Name);
                    // Every endpoint name used by the items must match a stored endpoint name; a
                    // single unknown name fails the Items member.
                    var areOrderEndpointNamesValid = !ticketItemOrderEndpointNames.Any(ticketItemEndpointName => !orderEndpointNames.Contains(ticketItemEndpointName));

                    if (!areOrderEndpointNamesValid)
                    {
                        throw new MemberValidationFailure("Items", ValidationMessages.TicketItemsContainsNonexistingOrderEndpoint).ToValidationException(ticket);
                    }
                }

                #endregion
            }
        }

        #region Nested types

        /// <summary>
        /// Delegate to save single ticket.
        /// </summary>
        /// <param name="ticket">A ticket to be saved.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> that can be used to cancel the task.</param>
        /// <returns>The saved ticket.</returns>
        private delegate Task<Ticket> SaveTicketDelegate(Ticket ticket, CancellationToken cancellationToken);

        /// <summary>
        /// Delegate to save several tickets.
        /// </summary>
        /// <param name="tickets">Tickets to be saved.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> that can be used to cancel the task.</param>
        /// <returns>Saved tickets.</returns>
        private delegate Task<Ticket[]> SaveTicketsDelegate(Ticket[] tickets, CancellationToken cancellationToken);

        /// <summary>
        /// Delegate to validate several tickets.
        /// </summary>
        /// <param name="tickets">Tickets to be validated.</param>
        /// <param name="user">A user principal.</param>
        /// <param name="cancellationToken">The <see cref="CancellationToken"/> that can be used to cancel the task.</param>
        private delegate Task ValidateTicketsDelegate(Ticket[] tickets, PortosPrincipal user, CancellationToken cancellationToken);

        #endregion
    }
}
