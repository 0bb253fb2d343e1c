/*
 * Handles the life of sales tickets for authenticated users: reading, saving single tickets or
 * batches, deleting, closing through a fiscal device and printing a preliminary ticket at an order
 * endpoint. Every save entry point funnels into the array SaveInternal. That method validates,
 * takes resource locks and builds a TicketDelta per ticket against the stored copy. It then
 * derives role checks from those deltas, writes through a save delegate and publishes change
 * events and notifications. Closing runs under a ticket lock, plus a customer lock when a customer
 * is attached, and adjusts customer credit, closes the receipt on the fiscal device, stores the
 * ticket and books stock. The private delegates let one pipeline run with or without locking and
 * with batch or one-by-one storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using CyroRex.Collections.Extensions;
using CyroRex.Common.Extensions;
using CyroRex.Configuration;
using CyroRex.Data.Querying;
using CyroRex.Data.Storage.Exceptions;
using CyroRex.NData.Extensions;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Exceptions;
using CyroRex.Portos.Core.Extensions;
using CyroRex.Portos.Core.Factories;
using CyroRex.Portos.Core.Helpers;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Interfaces.Events;
using CyroRex.Portos.Core.Interfaces.Repositories;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Deltas;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.Core.Models.Security;
using CyroRex.Portos.Core.Resources;
using CyroRex.Portos.Core.Validators;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;
using static CyroRex.Portos.Core.Extensions.StorageDuplicateKeyExceptionExtensions;

namespace CyroRex.Portos.Core.Services
{
    /// <summary>
    /// Relies on NotificationServiceBase for EventAggregator, NotificationService and the
    /// Raise...Event helpers used after each write; the class itself holds only readonly
    /// dependencies, so no state is carried between calls.
    /// </summary>
    public sealed class TicketService :
        NotificationServiceBase,
        ITicketService
    {
        /// <summary>
        /// Batch writer used by SaveInternal; its result is matched to the computed deltas by
        /// index, so an implementation has to return one ticket per input in the same order.
        /// </summary>
        private delegate Task<Ticket[]> SaveTicketsDelegate(
            Ticket[] tickets, CancellationToken cancellationToken);

        /// <summary>
        /// Per-ticket writer; ProcessOneByOne calls it once for each array element in turn.
        /// </summary>
        private delegate Task<Ticket> SaveTicketDelegate(
            Ticket ticket, CancellationToken cancellationToken);

        /// <summary>
        /// Batch lock provider; the returned IDisposable is disposed by the using block in
        /// SaveInternal, which releases whatever it holds.
        /// </summary>
        private delegate Task<IDisposable> LockTicketsDelegate(
            string[] ticketIds, CancellationToken cancellationToken);

        /// <summary>
        /// Single-ticket lock provider used by CloseInternal, either a real lock or the no-op one.
        /// </summary>
        private delegate Task<IDisposable> LockTicketDelegate(
            string ticketId, CancellationToken cancellationToken);

        /// <summary>
        /// Pre-lock validation step: either the batch form that gathers errors per ticket with item
        /// indexes, or the single-ticket form that lets the first failure through unchanged.
        /// </summary>
        private delegate Task ValidateTicketsDelegate(
            Ticket[] tickets, PortosPrincipal user, CancellationToken cancellationToken);

        /// <summary>
        /// Receives the verbose save trace, the move-mode quantity error and the customer credit
        /// change message.
        /// </summary>
        private readonly ILogger logger;
        private readonly IUserProfileProvider userProfileProvider;
        private readonly IFiscalDeviceProvider fiscalDeviceProvider;
        private readonly IOrderEndpointDeviceProvider orderEndpointDeviceProvider;
        /// <summary>
        /// Used for ticket locks keyed by ticket id and, during close, for a customer lock keyed by
        /// customer id.
        /// </summary>
        private readonly IResourceLocker resourceLocker;
        private readonly IOrderService orderService;
        private readonly IStockTransferService stockTransferService;
        private readonly IStockTransferFactory stockTransferFactory;
        /// <summary>
        /// Daily sales reports, looked up after each fiscal close by fiscal name, report number and
        /// fiscal memory serial number.
        /// </summary>
        private readonly IDailySalesReportRepository dsrs;
        private readonly ICurrencyRepository currencies;
        private readonly ICustomerRepository customers;
        private readonly IOrderEndpointRepository orderEndpoints;
        private readonly IPaymentTypeRepository paymentTypes;
        private readonly ITicketRepository tickets;
        private readonly IVatRepository vats;
        private readonly IZoneRepository zones;

        public TicketService(
            ILoggerFactory loggerFactory,
            IResourceLocker resourceLocker,
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IUserProfileProvider userProfileProvider,
            IFiscalDeviceProvider fiscalDeviceProvider,
            IOrderEndpointDeviceProvider orderEndpointDeviceProvider,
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
            IStockTransferFactory stockTransferFactory) :
            base(eventAggregator, notificationService)
        {
            // Checked on its own because the logger is created from it; every other dependency is
            // checked as it is assigned, and eventAggregator and notificationService go to the
            // base constructor.
            if (loggerFactory == null)
            {
                throw new ArgumentNullException(nameof(loggerFactory));
            }

            this.logger = loggerFactory.CreateLogger<TicketService>();
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));
            this.userProfileProvider = userProfileProvider ?? throw new ArgumentNullException(nameof(userProfileProvider));
            this.fiscalDeviceProvider = fiscalDeviceProvider ?? throw new ArgumentNullException(nameof(fiscalDeviceProvider));
            this.orderEndpointDeviceProvider = orderEndpointDeviceProvider ?? throw new ArgumentNullException(nameof(orderEndpointDeviceProvider));
            this.orderService = orderService ?? throw new ArgumentNullException(nameof(orderService));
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

        /// <summary>
        /// Returns the repository itself as the query source, so filtering and paging are up to the
        /// caller; only authentication is required, and no user is passed on for per-ticket access
        /// filtering.
        /// </summary>
        public IQueryable<Ticket> GetAll(PortosPrincipal user)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.tickets;
        }

        /// <summary>
        /// Loads every ticket; like the other readers it checks authentication only and passes no
        /// user to the repository.
        /// </summary>
        public Task<Ticket[]> GetAll(
            PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.tickets.GetAll(cancellationToken);
        }

        /// <summary>
        /// Query variant; the query is passed to the repository unchanged, with no extra filtering
        /// by user.
        /// </summary>
        public Task<IQueryResult<Ticket>> GetAll(
            PortosPrincipal user, TicketQuery query, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.tickets.GetAll(query, cancellationToken);
        }

        /// <summary>
        /// Counts all tickets without any per-user restriction.
        /// </summary>
        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.tickets.Count(cancellationToken);
        }

        /// <summary>
        /// Same as Count but restricted by the given filter, which is passed on unchanged.
        /// </summary>
        public Task<long> Count(
            PortosPrincipal user, TicketQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireAuthentication();

            return this.tickets.Count(filter, cancellationToken);
        }

        /// <summary>
        /// A null or empty id is rejected before the authentication check, so the argument error
        /// wins even for an unauthenticated caller.
        /// </summary>
        public Task<Ticket> Get(
            PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (id.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));
            }

            user.RequireAuthentication();

            return this.tickets.Get(id, cancellationToken);
        }

        /// <summary>
        /// Looks up by the externally assigned id rather than the stored id, with the same argument
        /// and authentication checks as Get.
        /// </summary>
        public Task<Ticket> FindByExternalId(
            PortosPrincipal user, string externalId, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (externalId.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(externalId));
            }

            user.RequireAuthentication();

            return this.tickets.FindByExternalId(externalId, cancellationToken);
        }

        /// <summary>
        /// Single-ticket create goes through CreateOneByOne so a duplicate key becomes a validation
        /// exception, and through single-ticket validation whose errors are not re-indexed by
        /// position.
        /// </summary>
        public Task<Ticket> Create(PortosPrincipal user, Ticket ticket, CancellationToken cancellationToken)
        {
            return this.SaveInternal(
                user,
                ticket,
                this.CreateOneByOne,
                cancellationToken);
        }

        /// <summary>
        /// Same route as Create, but stored with the repository's UpdateOrCreate.
        /// </summary>
        public Task<Ticket> UpdateOrCreate(PortosPrincipal user, Ticket ticket, CancellationToken cancellationToken)
        {
            return this.SaveInternal(
                user,
                ticket,
                this.UpdateOrCreateOneByOne,
                cancellationToken);
        }

        /// <summary>
        /// Batch create: validation errors are gathered per ticket with item indexes, all existing
        /// ids are locked together, and tickets.Create stores the whole array in one call.
        /// </summary>
        public Task<Ticket[]> Create(PortosPrincipal user, Ticket[] tickets, CancellationToken cancellationToken)
        {
            return this.SaveInternal(
                user,
                tickets,
                TicketsUpdateAction.Default,
                this.ValidateTicketsAsync,
                this.LockTickets,
                this.tickets.Create,
                cancellationToken);
        }

        /// <summary>
        /// updateMode drives extra rules in SaveInternal and AuthorizeTicketDelta; with Move, the
        /// batch's quantity changes are expected to cancel out, e.g. -2 of a PLU on one ticket and
        /// +2 of it on another.
        /// </summary>
        public Task<Ticket[]> UpdateOrCreate(PortosPrincipal user, Ticket[] tickets, TicketsUpdateAction updateMode, CancellationToken cancellationToken)
        {
            return this.SaveInternal(
                user,
                tickets,
                updateMode,
                this.ValidateTicketsAsync,
                this.LockTickets,
                this.tickets.UpdateOrCreate,
                cancellationToken);
        }

        /// <summary>
        /// Same as UpdateOrCreate but with NoopLockTickets, so this path takes no ticket locks
        /// itself and leaves exclusion to the caller.
        /// </summary>
        public Task<Ticket[]> UpdateOrCreateLockedTickets(PortosPrincipal user, Ticket[] tickets, TicketsUpdateAction updateMode, CancellationToken cancellationToken)
        {
            return this.SaveInternal(
                user,
                tickets,
                updateMode,
                this.ValidateTicketsAsync,
                this.NoopLockTickets,
                this.tickets.UpdateOrCreate,
                cancellationToken);
        }

        /// <summary>
        /// Wraps the ticket in a one-element array and runs the lock-free batch path in Default
        /// mode, then returns the first element of the result.
        /// </summary>
        public async Task<Ticket> UpdateOrCreateLockedTicket(PortosPrincipal user, Ticket ticket, CancellationToken cancellationToken)
        {
            Ticket[] updatedTickets = await this.UpdateOrCreateLockedTickets(
                user, new[] { ticket }, TicketsUpdateAction.Default, cancellationToken)
                .ConfigureAwait(false);

            return updatedTickets[0];
        }

        /// <summary>
        /// Single-ticket entry used by Create and UpdateOrCreate: null is rejected here, then the
        /// ticket runs through the batch pipeline as a one-element array in Default mode with real
        /// locking.
        /// </summary>
        private async Task<Ticket> SaveInternal(
            PortosPrincipal user, Ticket ticket, SaveTicketsDelegate @delegate,
            CancellationToken cancellationToken)
        {
            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            Ticket[] tickets = await SaveInternal(
                user,
                new[] { ticket },
                TicketsUpdateAction.Default,
                this.ValidateOneTicketAsync,
                this.LockTickets,
                @delegate,
                cancellationToken);

            return tickets[0];
        }

        /// <summary>
        /// Single() throws unless the array holds exactly one ticket; only the single-ticket
        /// SaveInternal passes this delegate, and it always builds a one-element array.
        /// </summary>
        private Task ValidateOneTicketAsync(
            Ticket[] tickets, PortosPrincipal user, CancellationToken cancellationToken)
        {
            Ticket ticket = tickets.Single();
            return this.ValidateTicketAsync(ticket, user, cancellationToken);
        }

        private Task<IDisposable> LockTickets(
            string[] ticketIds, CancellationToken cancellationToken)
        {
            // Locks every id together, waiting up to ResourceLockWaitTimeout (10000 ms). Tickets
            // without an id are not locked.
            return this.resourceLocker.LockAllAsync<Ticket>(
                ticketIds, Constants.ResourceLockWaitTimeout, cancellationToken);
        }

        /// <summary>
        /// Completes at once with NoopDisposable.Instance in place of a lock, so the using block in
        /// SaveInternal stays the same.
        /// </summary>
        private Task<IDisposable> NoopLockTickets(
            string[] ticketIds, CancellationToken cancellationToken)
        {
            return Task.FromResult<IDisposable>(NoopDisposable.Instance);
        }

        /// <summary>
        /// Locks one ticket id with the same wait timeout as the batch lock; used by Close.
        /// </summary>
        private Task<IDisposable> LockTicketAsync(
            string ticketId, CancellationToken cancellationToken)
        {
            return this.resourceLocker.LockAsync<Ticket>(
                ticketId, Constants.ResourceLockWaitTimeout, cancellationToken);
        }

        /// <summary>
        /// Lock-free counterpart of LockTicketAsync, used by CloseLockedTicket.
        /// </summary>
        private Task<IDisposable> NoopLockTicket(
            string ticketId, CancellationToken cancellationToken)
        {
            return Task.FromResult<IDisposable>(NoopDisposable.Instance);
        }

        /// <summary>
        /// Core save pipeline. Order: environment check, validation of all tickets before any lock,
        /// duplicate id check, then under the lock per-ticket delta, role checks, batch-wide
        /// quantity rules, one write and finally events. Nothing is written until
        /// saveTicketsDelegate runs, so any failure before it changes no stored ticket.
        /// </summary>
        private async Task<Ticket[]> SaveInternal(
            PortosPrincipal user,
            Ticket[] tickets,
            TicketsUpdateAction updateMode,
            ValidateTicketsDelegate validateTicketsDelegate,
            LockTicketsDelegate lockTicketsDelegate,
            SaveTicketsDelegate saveTicketsDelegate,
            CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (tickets == null)
            {
                throw new ArgumentNullException(nameof(tickets));
            }

            if (validateTicketsDelegate == null)
            {
                throw new ArgumentNullException(nameof(validateTicketsDelegate));
            }

            if (lockTicketsDelegate == null)
            {
                throw new ArgumentNullException(nameof(lockTicketsDelegate));
            }

            if (saveTicketsDelegate == null)
            {
                throw new ArgumentNullException(nameof(saveTicketsDelegate));
            }

            // Saving needs a system or sale environment but no fixed role here; the required roles
            // are derived later from each delta.
            user.RequireSystemOrSaleEnvironment();

            // Captured once, before the loop, for the TicketChangedEvent payloads.
            UserInfoIdentity userInfoIdentity = UserInfoIdentity.Create(user.Identity);

            // First validation pass runs outside the lock; AuthorizeTicketDelta validates each
            // non-deleted ticket again inside it.
            await validateTicketsDelegate(tickets, user, cancellationToken);

            int ticketsCount = tickets.Length;
            TicketDelta[] ticketDeltas = new TicketDelta[ticketsCount];
            // Accumulates item quantity changes across all tickets, so the Move and Storno rules
            // below judge the batch as a whole.
            PluIdsQuantityDelta mergedPluIdsQuantityDelta = new PluIdsQuantityDelta();

            // Only tickets that already carry an id are locked and checked for duplicates; new
            // tickets without an id take part in neither.
            string[] ticketIds = tickets
                .Where(t => t.Id != null)
                .Select(t => t.Id)
                .ToArray();

            // E.g. ids A, B, A fail here, before any lock is taken or any stored copy is read.
            if (ticketIds.ContainsDuplicate())
            {
                throw new ArgumentException("Duplicit ticket occurence.", nameof(tickets));
            }

            // Trace of the whole batch; it is written to the log only after a successful save and
            // event publishing, so a failed batch leaves no entry from this builder.
            StringBuilder verboseInfo = new StringBuilder(500);

            // The lock covers delta computation, authorization, the write and event publishing;
            // the using block releases it on exit, also when an exception is thrown.
            using (await lockTicketsDelegate(ticketIds, cancellationToken).ConfigureAwait(false))
            {
                verboseInfo
                    .AppendLine($"'{user.Identity.UserName}'@'{user.Identity.DeviceName}' " +
                                $"updating {tickets.Length} ticket(s) in '{updateMode}' mode:");

                for (int i = 0; i < ticketsCount; i++)
                {
                    Ticket ticket = tickets[i];
                    // Reads the stored copy under the lock; a stored ticket that is closed makes
                    // GetEditableOpenTicketOrDefault throw, and one the user may not access fails
                    // its access check.
                    TicketDelta ticketDelta = await GetTicketDelta(ticket, user, cancellationToken);
                    TicketItemsDelta itemsDelta = ticketDelta.ItemsDelta;

                    // The state text shows unknown when no delta flag is set; AuthorizeTicketDelta
                    // rejects that state a few steps later.
                    verboseInfo
                        .AppendLine($"Ticket {i + 1}/{ticketsCount}:")
                        .AppendFormat(" - state: '{0}'",
                            ticketDelta.IsNew ? "new" :
                            ticketDelta.IsUpdated ? "updated" :
                            ticketDelta.IsDeleted ? "deleted" : "unknown")
                        .AppendLine()
                        .AppendLine(" - id: '" + ticket.Id)
                        .AppendLine(" - items before: ");

                    // OriginalInstance is null for a ticket with no stored copy, so the before
                    // list shows (none).
                    if (ticketDelta.OriginalInstance != null)
                    {
                        foreach (TicketItem item in ticketDelta.OriginalInstance.Items)
                        {
                            verboseInfo.AppendLine(
                                $"    #{item.Id}: {item.Quantity.Amount}x " +
                                $"'{item.Plu.Name}' (#{item.Plu.Code}, {item.Plu.StockName}), " +
                                $"unit price: {item.UnitPriceIncludingVat.Amount}, " +
                                $"discount rate: {item.DiscountRate}, " +
                                $"comment: '{item.Comment}'");
                        }
                    }
                    else
                    {
                        verboseInfo.AppendLine("    (none)");
                    }

                    verboseInfo.AppendLine(" - items after: ");
                    // Instance is null when the delta has no incoming ticket, as in the delta
                    // built by Delete.
                    if (ticketDelta.Instance != null)
                    {
                        foreach (TicketItem item in ticketDelta.Instance.Items)
                        {
                            verboseInfo.AppendLine(
                                $"    #{item.Id}: {item.Quantity.Amount}x " +
                                $"'{item.Plu.Name}' (#{item.Plu.Code}, {item.Plu.StockName}), " +
                                $"unit price: {item.UnitPriceIncludingVat.Amount}, " +
                                $"discount rate: {item.DiscountRate}, " +
                                $"comment: '{item.Comment}'");
                        }
                    }
                    else
                    {
                        verboseInfo.AppendLine("    (none)");
                    }

                    verboseInfo.AppendLine(" - items delta: ");
                    // Each item delta is logged with its old and new item, the quantity delta and
                    // whether an order is pending.
                    for (int j = 0, itemDeltasCount = itemsDelta.Count(); j < itemDeltasCount; j++)
                    {
                        TicketItemDelta itemDelta = itemsDelta.ElementAt(j);
                        TicketItem original = itemDelta.OriginalInstance;
                        TicketItem @new = itemDelta.Instance;

                        verboseInfo.Append($"    - item delta {j + 1}/{itemDeltasCount}")
                            .AppendFormat(", state: {0}",
                                itemDelta.IsNew ? "new" :
                                itemDelta.IsUpdated ? "updated" :
                                itemDelta.IsDeleted ? "deleted" : "unknown")
                            .AppendLine();

                        verboseInfo.Append("      old: ");

                        if (original != null)
                        {
                            verboseInfo.AppendLine(
                                $"#{original.Id}: {original.Quantity.Amount}x " +
                                $"'{original.Plu.Name}' (#{original.Plu.Code}, {original.Plu.StockName}), " +
                                $"unit price: {original.UnitPriceIncludingVat.Amount}, " +
                                $"discount rate: {original.DiscountRate}, " +
                                $"comment: '{original.Comment}'");
                        }
                        else
                        {
                            verboseInfo.AppendLine("(none)");
                        }

                        verboseInfo.Append("      new: ");

                        if (@new != null)
                        {
                            verboseInfo.AppendLine(
                                $"#{@new.Id}: {@new.Quantity.Amount}x " +
                                $"'{@new.Plu.Name}' (#{@new.Plu.Code}, {@new.Plu.StockName}), " +
                                $"unit price: {@new.UnitPriceIncludingVat.Amount}, " +
                                $"discount rate: {@new.DiscountRate}, " +
                                $"comment: '{@new.Comment}'");
                        }
                        else
                        {
                            verboseInfo.AppendLine("(none)");
                        }

                        verboseInfo.AppendLine(
                            $"      delta: quantity = {itemDelta.QuantityDelta}, " +
                            $"order pending = {itemDelta.IsOrderPending}.");
                    }

                    // Role checks and the second validation per ticket; any failure aborts the
                    // whole batch before anything is written.
                    await this.AuthorizeTicketDelta(
                            ticketDelta, updateMode, user, cancellationToken);

                    // Item rules per ticket: discount changes need TicketSetDiscount, changes to a
                    // negative quantity need Storno, and fixed-quantity items may not change.
                    AuthorizeItemsDelta(itemsDelta, user);

                    // This ticket's quantity change by PLU, merged into the batch total and kept
                    // alongside its delta at index i.
                    PluIdsQuantityDelta pluIdsQuantityDelta = itemsDelta.PluIdsQuantityDelta;

                    ticketDeltas[i] = ticketDelta;
                    mergedPluIdsQuantityDelta.Merge(pluIdsQuantityDelta);
                }

                // Runs only when the merged batch total changes some quantity.
                if (mergedPluIdsQuantityDelta.ContainsQuantityChange)
                {
                    // In Move mode every merged PLU delta is expected to be zero; the non-zero
                    // entries are logged at error level and the whole batch is rejected.
                    if (updateMode == TicketsUpdateAction.Move)
                    {
                        StringBuilder logMessageBuilder = new StringBuilder(150)
                            .AppendLine("In 'move' mode, zero quantity delta is expected. " +
                                        "Delta contains following non-zero items:");

                        foreach (PluIdQuantityDelta pluIdQuantityDelta in mergedPluIdsQuantityDelta
                            .Where(e => e.QuantityDelta != 0))
                        {
                            logMessageBuilder
                                .AppendLine($"{pluIdQuantityDelta.QuantityDelta}x " +
                                            $"(#{pluIdQuantityDelta.PluId.Code}, " +
                                            $"{pluIdQuantityDelta.PluId.StockName})");
                        }

                        this.logger.LogError(logMessageBuilder.ToString());

                        throw new InvalidOperationException(
                            Messages.InvalidTicketsUpdate);
                    }

                    // A negative merged change, e.g. a PLU whose batch total is -3, needs Storno
                    // even when every single ticket passed AuthorizeItemsDelta.
                    if (mergedPluIdsQuantityDelta.ContainsNegativeQuantityChange)
                    {
                        user.RequireRole(Roles.Storno);
                    }
                }

                // One write for the whole batch; storage exceptions are converted by
                // ValidationHelper into the exception that reaches the caller.
                try
                {
                    tickets = await saveTicketsDelegate(tickets, cancellationToken);
                }
                catch (StorageException exception)
                {
                    throw ValidationHelper.ConvertInnerExceptions(exception);
                }

                // Saved ticket i is paired with delta i, which is why the save delegate has to
                // keep the input order.
                for (int i = 0; i < ticketsCount; i++)
                {
                    Ticket updatedTicket = tickets[i];
                    TicketDelta ticketDelta = ticketDeltas[i];

                    // Built from the delta plus the ticket returned by the save delegate, not the
                    // ticket that was passed in.
                    TicketChangedEvent ticketChangedEvent =
                        ticketDelta.GetTicketChangedEvent(updatedTicket, userInfoIdentity, updateMode);

                    // Each ticket produces three notifications: the domain event through the
                    // aggregator, the base-class resource change event and the asynchronous
                    // notification service.
                    this.EventAggregator.Publish(ticketChangedEvent);

                    // The create, update or delete action is taken from the delta state.
                    ResourceChangeAction resourceChangeAction = DeltaExtensions.GetResourceChangeAction<Ticket>(ticketDelta);

                    this.RaiseResourceChangedEvent(
                        user, resourceChangeAction, updatedTicket);

                    await NotificationService.RaiseResourceChangedAsync(
                        user, resourceChangeAction, updatedTicket, cancellationToken);
                }

                // Logged at information level only once every event has been raised.
                this.logger.LogInformation(verboseInfo.ToString());

                return tickets;
            }
        }

        /// <summary>
        /// Deletes one ticket under its lock. TicketDelete and a system or sale environment are
        /// required up front; a missing ticket returns null without error, while a closed one
        /// throws through GetEditableOpenTicketOrDefault.
        /// </summary>
        public async Task<Ticket> Delete(
            PortosPrincipal user, string ticketId, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (ticketId.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(ticketId));
            }

            user.RequireRole(Roles.TicketDelete);
            user.RequireSystemOrSaleEnvironment();

            using (await this.resourceLocker.LockAsync<Ticket>(
                ticketId, Constants.ResourceLockWaitTimeout, cancellationToken).ConfigureAwait(false))
            {
                var userInfoIdentity = UserInfoIdentity.Create(user.Identity);
                Ticket ticket = await this.GetEditableOpenTicketOrDefault(
                    ticketId, user, cancellationToken);

                if (ticket == null)
                {
                    return null;
                }

                // Delta with no incoming ticket and the stored ticket as original, so the same
                // authorization code used for saving sees a removal.
                TicketDelta ticketDelta = new TicketDelta(null, ticket);

                await this.AuthorizeTicketDelta(
                        ticketDelta, TicketsUpdateAction.Default, user, cancellationToken)
                    .ConfigureAwait(false);

                // Item rules are applied to the removal as well, using the items delta derived
                // from that delta.
                AuthorizeItemsDelta(ticketDelta.ItemsDelta, user);

                // If the repository returns null, no events are raised and null is returned to the
                // caller.
                ticket = await this.tickets.Delete(ticketId, cancellationToken);

                if (ticket != null)
                {
                    // Built with no updated ticket, since nothing remains after the delete.
                    TicketChangedEvent ticketChangedEvent =
                        ticketDelta.GetTicketChangedEvent(
                            null, userInfoIdentity, TicketsUpdateAction.Default);

                    this.EventAggregator.Publish(ticketChangedEvent);

                    await NotificationService.RaiseResourceDeletedAsync(
                        user, ticket, cancellationToken);
                }

                return ticket;
            }
        }

        /// <summary>
        /// Closes under a ticket lock taken here.
        /// </summary>
        public Task<Ticket> Close(PortosPrincipal user, string ticketId, TicketCloseContext closeContext, CancellationToken cancellationToken)
        {
            return this.CloseInternal(user, ticketId, this.LockTicketAsync, closeContext, cancellationToken);
        }

        /// <summary>
        /// Closes without taking the ticket lock.
        /// </summary>
        public Task<Ticket> CloseLockedTicket(PortosPrincipal user, string ticketId, TicketCloseContext closeContext, CancellationToken cancellationToken)
        {
            return this.CloseInternal(user, ticketId, this.NoopLockTicket, closeContext, cancellationToken);
        }

        /// <summary>
        /// Close pipeline. Order: argument and role checks, ticket lock, load the open ticket,
        /// ownership and closability checks, customer credit and footer under a customer lock,
        /// fiscal authorization and device close, daily sales report, then storing ticket, customer
        /// and stock transfer. Failures before the device close leave nothing stored; after it, the
        /// ticket is saved before the customer and stock writes.
        /// </summary>
        private async Task<Ticket> CloseInternal(
            PortosPrincipal user, string ticketId, LockTicketDelegate lockTicketDelegate, TicketCloseContext closeContext, CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (ticketId.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(ticketId));
            }

            if (lockTicketDelegate == null)
            {
                throw new ArgumentNullException(nameof(lockTicketDelegate));
            }

            if (closeContext == null)
            {
                throw new ArgumentNullException(nameof(closeContext));
            }

            // TicketClose and a system or sale environment are required before anything is locked
            // or read.
            user.RequireRole(Roles.TicketClose);
            user.RequireSystemOrSaleEnvironment();

            // userIdentity feeds the credit log and the closing device name; userInfo is compared
            // with the ticket's owner and is the default closing employee.
            UserInfoIdentity userIdentity = UserInfoIdentity.Create(user.Identity);
            UserInfo userInfo = UserInfo.Create(user.Identity);

            using (await lockTicketDelegate(ticketId, cancellationToken).ConfigureAwait(false))
            {
                Ticket ticket = await this.GetEditableOpenTicketOrDefault(
                    ticketId, user, cancellationToken);

                // Unlike Delete, a missing ticket is an error here.
                if (ticket == null)
                {
                    throw new ArgumentException(
                        Messages.TicketNotFoundFormat.FormatWith(ticketId), nameof(ticketId));
                }

                // Closing a ticket owned by another employee needs TicketCloseAny.
                if (ticket.Employee != userInfo)
                {
                    user.RequireRole(Roles.TicketCloseAny);
                }

                // Ticket-level preconditions for closing, checked before any customer or device
                // work.
                ticket.ThrowIfCannotBeClosed();

                // Needed later to label a newly created daily sales report; checking it now stops
                // the close before the device is used.
                Currency domesticCurrency = await this.currencies.GetDomestic(cancellationToken);
                if (domesticCurrency == null)
                {
                    throw new InvalidOperationException(Messages.DomesticCurrencyNotFound);
                }

                // Closing on behalf of a user with a different user name needs TicketCloseAs; the
                // chosen employee is then stored on the ticket.
                UserInfo closeEmployee = closeContext.Employee ?? userInfo;
                if (closeEmployee.UserName != userInfo.UserName)
                {
                    user.RequireRole(Roles.TicketCloseAs);
                }

                ticket.Employee = closeEmployee;
                // Held until the outer finally, so the customer stays locked through the fiscal
                // close and the customer write.
                IDisposable customerLock = null;
                string customerCreditLogMessage = null;

                try
                {
                    Customer customerToUpdate = null;
                    var customerId = ticket.Customer?.Id;

                    // Customer work runs only when the ticket names a customer by id; the customer
                    // lock is taken after the ticket lock.
                    if (!string.IsNullOrEmpty(customerId))
                    {
                        customerLock = await resourceLocker.LockAsync<Customer>(
                            customerId, Constants.ResourceLockWaitTimeout, cancellationToken);

                        customerToUpdate = await this.customers.Get(customerId, CancellationToken.None);

                        // If the stored customer no longer exists, no credit change, transaction
                        // or footer line is produced.
                        if (customerToUpdate != null)
                        {
                            // Credit movement comes from Credit-type items, and cashback is the
                            // cashback items' amount times the customer's rate, with none for a
                            // null or zero rate. E.g. cashback items 200 at rate 0.05 give 10, and
                            // Credit items of -30 make a change of -20.
                            var purchaseAmount = ticket.GetTotalPriceAfterDiscountIncludingVat(TicketItemType.Credit);

                            var cashbackAmount = ticket.Customer.CreditRate == null || ticket.Customer.CreditRate == 0
                                ? default(Price?)
                                : ticket.CashbackItemsAmountAfterDiscountIncludingVat * ticket.Customer.CreditRate;

                            // Lines built here are placed before any footer text already present
                            // in the close context.
                            string footerText = string.Empty;

                            // Anonymous customers get no name line; otherwise the first of display
                            // name and card serial number that is not blank is shown.
                            if (!ticket.Customer.IsAnonymous)
                            {
                                var customerCustomDisplayName = StringHelper.FirstNotNullNorWhiteSpace(
                                    ticket.Customer.DisplayName,
                                    ticket.Customer.CardSerialNumber);

                                if (customerCustomDisplayName != null)
                                {
                                    footerText = $"Zákazník: {customerCustomDisplayName}{Environment.NewLine}";
                                }
                            }

                            var creditChangeAmount = purchaseAmount + cashbackAmount;
                            var newCustomerCredit = customerToUpdate.Credit + creditChangeAmount;
                            // A zero change skips the balance check and both transactions, and
                            // later clears customerToUpdate so the customer is not saved.
                            bool creditAmountWasChanged = creditChangeAmount.Amount != 0;

                            if (creditAmountWasChanged)
                            {
                                // A balance below zero is refused unless every item is a
                                // Correction, Returned or Credit item; e.g. credit 15 with a
                                // change of -20 gives -5 and fails for a ticket with ordinary
                                // items.
                                if (newCustomerCredit.Amount < 0 && !ticket.Items.All(
                                    i => i.Type == TicketItemType.Correction ||
                                         i.Type == TicketItemType.Returned ||
                                         i.Type == TicketItemType.Credit))
                                {
                                    throw new InvalidOperationException(
                                        string.Format(
                                            Messages.CustomerInsufficientCreditBalanceFormat,
                                            creditChangeAmount,
                                            customerToUpdate.Credit));
                                }

                                // Prepared now but logged only after the customer write succeeds.
                                customerCreditLogMessage =
                                    $"User '{userIdentity.UserName}' from device '{userIdentity.DeviceName}' " +
                                    $"closed ticket (ticket name: '{ticket.Name}') with customer " +
                                    $"(ID: '{ticket.Customer.Id}') resulting in customer credit change " +
                                    $"from {customerToUpdate.Credit} to {newCustomerCredit}.";

                                // The purchase part becomes a Deposit when positive and a
                                // Withdrawal when negative, tagged with the ticket id; a zero
                                // amount adds no transaction.
                                if (!purchaseAmount.IsZero)
                                {
                                    var creditTransactionType = purchaseAmount.IsPositive ?
                                        CustomerCreditTransactionType.Deposit : CustomerCreditTransactionType.Withdrawal;

                                    var chargeTransaction = new CreateCustomerCreditTransaction
                                    {
                                        Id = Guid.NewGuid().ToString(),
                                        Amount = purchaseAmount,
                                        Type = creditTransactionType,
                                        CreationTime = DateTime.UtcNow,
                                        Meta = new Meta(
                                            new Dictionary<string, MetaValue>
                                            {
                                                { "portos.ticketId", ticket.Id },
                                            })
                                    };

                                    // A rejected transaction aborts the close before the fiscal
                                    // device is touched.
                                    if (!customerToUpdate.TryAddCreditTransaction(chargeTransaction, out var _))
                                    {
                                        throw new InvalidOperationException(
                                            $"Customer credit transaction composition failed.");
                                    }
                                }

                                // Cashback is recorded as a separate Adjustment carrying the
                                // purchase total and rate in its metadata; only a positive
                                // cashback adds a footer line.
                                if (cashbackAmount.HasValue && !cashbackAmount.Value.IsZero)
                                {
                                    var cashbackTransaction = new CreateCustomerCreditTransaction
                                    {
                                        Id = Guid.NewGuid().ToString(),
                                        Amount = cashbackAmount.Value,
                                        Type = CustomerCreditTransactionType.Adjustment,
                                        CreationTime = DateTime.UtcNow,
                                        Meta = new Meta(
                                            new Dictionary<string, MetaValue>
                                            {
                                                { "portos.ticketId", ticket.Id },
                                                { "portos.purchaseAmount", ticket.TotalPriceAfterDiscountIncludingVatAndRounding.Amount},
                                                { "portos.customerCashBackRate", ticket.Customer.CreditRate ?? 0 },
                                            })
                                    };

                                    if (!customerToUpdate.TryAddCreditTransaction(cashbackTransaction, out var _))
                                    {
                                        throw new InvalidOperationException(
                                            $"Customer cashback credit transaction composition failed.");
                                    }

                                    if (cashbackAmount.Value.Amount > 0)
                                    {
                                        footerText += $"Vďaka tomuto nákupu ste na Váš zákaznícky účet získali {cashbackAmount.Value}.{Environment.NewLine}";
                                    }
                                }
                            }

                            // Balance line: a negative balance is shown as zero in the same
                            // currency, e.g. -5 prints as 0, and a zero balance adds no line.
                            if (newCustomerCredit.Amount != 0)
                            {
                                var displayAmount = newCustomerCredit.IsNegative
                                    ? new Price(0, newCustomerCredit.CurrencyLabel)
                                    : newCustomerCredit;

                                footerText += $"Zostávajúci kredit: {displayAmount}{Environment.NewLine}";
                            }

                            // Creates the fiscal ticket section before its footer is set; because
                            // of this, a close with a customer later uses the branch that passes
                            // closeContext.Fiscal.Options.
                            if (closeContext.Fiscal.Ticket == null)
                            {
                                closeContext.Fiscal.Ticket = new TicketCloseContextFiscalTicket();
                            }

                            var currentCloseContextFooterText = closeContext.Fiscal.Ticket.FormOptions.FooterText;
                            // The new lines go first, separated from existing footer text by a
                            // newline; with no existing text the new lines stand alone.
                            closeContext.Fiscal.Ticket.FormOptions.FooterText = (Models.Primitives.ReceiptText)(string.IsNullOrEmpty(currentCloseContextFooterText)
                                ? footerText
                                : footerText + Environment.NewLine + currentCloseContextFooterText);

                            // The footer is still printed when the credit is unchanged; only the
                            // customer write is skipped.
                            if (!creditAmountWasChanged)
                            {
                                customerToUpdate = null;
                            }
                        }
                    }

                    // Fiscal name authorization, device lookup and the unprocessed-order check all
                    // come before the receipt is closed.
                    string fiscalName = closeContext.Fiscal.Name;
                    await this.AuthorizeFiscalName(user, ticket, fiscalName, cancellationToken);

                    IFiscalDevice fiscalDevice;
                    try
                    {
                        fiscalDevice = await this.fiscalDeviceProvider.GetFiscalDeviceAsync(
                            fiscalName, cancellationToken);
                    }
                    catch (Exception exception)
                    {
                        // A device lookup failure of any type surfaces as
                        // InvalidOperationException with the same message and the original as
                        // inner exception.
                        throw new InvalidOperationException(exception.Message, exception);
                    }

                    // Closing is refused while the ticket has orders that have not reached at
                    // least the accepted state.
                    if (!await this.orderService.HasAtLeastAcceptedOrders(user, ticketId, cancellationToken))
                    {
                        throw new InvalidOperationException(Messages.TicketHasUnprocessedOrders);
                    }

                    IFiscalClosedRecordInfo closedTicketInfo;
                    try
                    {
                        TicketCloseContextFiscalTicket fiscalTicket = closeContext.Fiscal.Ticket;
                        FiscalDeviceCloseTicketContextTicket closeTicketContextTicket;
                        Models.Settings fiscalOptions;

                        // Without a fiscal ticket section the device gets default print options
                        // and default settings instead of closeContext.Fiscal.Options.
                        if (fiscalTicket != null)
                        {
                            closeTicketContextTicket = new FiscalDeviceCloseTicketContextTicket(fiscalTicket.Form, fiscalTicket.FormOptions);
                            fiscalOptions = closeContext.Fiscal.Options;
                        }
                        else
                        {
                            closeTicketContextTicket = new FiscalDeviceCloseTicketContextTicket(new Models.PrintTicketFormOptions());
                            fiscalOptions = new Models.Settings();
                        }

                        closedTicketInfo = await fiscalDevice.CloseTicketAsync(
                            ticket, new FiscalDeviceCloseTicketContext(closeTicketContextTicket, fiscalOptions),
                            cancellationToken);
                    }
                    catch (Exception exception)
                    {
                        // Any device error becomes a FiscalException whose message names the
                        // fiscal device.
                        throw new FiscalException(
                            Messages.FiscalWasUnableToCloseTicketFormat.FormatWith(
                                fiscalName, exception.Message),
                            exception);
                    }

                    // The device reports which daily sales report number and fiscal memory the
                    // receipt went into.
                    Models.Primitives.DailySalesReportNumber currentDsrNo = closedTicketInfo.DailySalesReportNumber;
                    string currentFiscalMemorySerialNumber = closedTicketInfo.FiscalMemorySerialNumber;

                    // From here on storage calls use CancellationToken.None, so a cancel request
                    // does not stop the recording of a receipt the device has already closed.
                    DailySalesReport dsr = await this.dsrs.Get(
                        fiscalName, (uint)currentDsrNo, currentFiscalMemorySerialNumber, CancellationToken.None);

                    // The first receipt for a new report number creates the report, dated by the
                    // close date and labelled with the domestic currency, then validates, stores
                    // and announces it.
                    if (dsr == null)
                    {
                        dsr = DailySalesReport.Create(
                            (uint)currentDsrNo,
                            currentFiscalMemorySerialNumber,
                            closedTicketInfo.CloseDate.DateTime,
                            domesticCurrency.Label,
                            fiscalName);

                        ValidationHelper.Validate<DailySalesReport, DailySalesReportValidator>(dsr);

                        dsr = await this.dsrs.UpdateOrCreate(dsr, CancellationToken.None);

                        this.RaiseResourceCreatedEvent(user, dsr);
                        await NotificationService.RaiseResourceCreatedAsync(
                            user, dsr, cancellationToken);
                    }

                    var closingDeviceName = userIdentity.DeviceName;
                    // The close info records the device the user closed from and the fiscal name
                    // used.
                    var closeInfo = new TicketCloseInfo(closedTicketInfo, closingDeviceName, fiscalName);

                    ticket.Close(closeInfo);

                    // A duplicate key while storing the closed ticket becomes a validation
                    // exception.
                    try
                    {
                        ticket = await this.tickets.UpdateOrCreate(ticket, CancellationToken.None);
                    }
                    catch (StorageDuplicateKeyException exception)
                    {
                        throw exception.ToValidationException();
                    }

                    // Post-close writes; whatever happens in them, the finally still announces the
                    // ticket update.
                    try
                    {
                        // The customer is saved only when its credit changed, and the credit
                        // message is logged after that save.
                        if (customerToUpdate != null)
                        {
                            var updatedCustomer = await this.customers.UpdateOrCreate(customerToUpdate, CancellationToken.None);
                            this.RaiseResourceUpdatedEvent(user, updatedCustomer);
                            await NotificationService.RaiseResourceUpdatedAsync(
                                user, updatedCustomer, cancellationToken);
                            this.logger.LogInformation(customerCreditLogMessage);
                        }

                        // Stock is booked only for cash register tickets, and an empty transfer is not
                        // stored.
                        if (ticket.Type == TicketType.CashRegister)
                        {
                            // All VAT rates are handed to the factory that builds the sale stock
                            // transfer.
                            var vats = await this.vats.GetAll(CancellationToken.None);
                            try
                            {
                                StockTransfer stockTransfer = await this.stockTransferFactory.CreateStockTransfer(
                                    ticket, vats, userInfo, CancellationToken.None);

                                if (!stockTransfer.IsEmpty)
                                {
                                    await this.stockTransferService.Create(user, stockTransfer, CancellationToken.None);
                                }
                            }
                            catch (InvalidOperationException exception)
                            {
                                throw new InvalidOperationException(
                                    $"Sale stock transfer cannot be created: {exception.Message}", exception);
                            }
                        }
                    }
                    finally
                    {
                        // Raised even if the customer write or stock transfer fails, since the
                        // closed ticket is already stored at this point.
                        this.RaiseResourceUpdatedEvent(user, ticket);
                        await NotificationService.RaiseResourceUpdatedAsync(
                            user, ticket, cancellationToken);
                    }

                    return ticket;
                }
                finally
                {
                    // Released on every exit from the try, including failures before the fiscal
                    // close.
                    customerLock?.Dispose();
                    customerLock = null;
                }
            }
        }

        /// <summary>
        /// Prints a preliminary ticket at a named order endpoint. Unlike Close and Delete it takes
        /// no lock, and because it uses GetEditableTicketOrDefault it also accepts closed tickets.
        /// </summary>
        public async Task PrintPreliminaryTicket(
            PortosPrincipal user,
            string ticketId,
            PrintPreliminaryTicketContext context,
            CancellationToken cancellationToken)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            user.RequireSystemOrSaleEnvironment();
            user.RequireRole(Roles.TicketPrintPreliminary);

            var userInfo = UserInfo.Create(user.Identity);
            // A null or empty ticketId is rejected inside GetEditableTicketOrDefault with
            // ArgumentNullException; access is checked there as well.
            var ticket = await GetEditableTicketOrDefault(ticketId, user, cancellationToken)
                .ConfigureAwait(false);

            if (ticket == null)
            {
                throw new ArgumentException(
                    Messages.TicketNotFoundFormat.FormatWith(ticketId),
                    nameof(ticketId));
            }

            string orderEndpointName = context.OrderEndpointName;
            if (orderEndpointName.IsNullOrEmpty())
            {
                throw new ArgumentException(
                    "Order endpoint name is not specified.",
                    nameof(context));
            }

            IOrderEndpointDevice orderEndpoint;
            try
            {
                orderEndpoint = await this.orderEndpointDeviceProvider.
                    GetActiveOrderEndpointDeviceAsync(orderEndpointName, cancellationToken)
                    .ConfigureAwait(false);
            }
            catch (ArgumentException exception) when (
                exception.ParamName == nameof(orderEndpointName))
            {
                throw new InvalidOperationException(
                    Messages.PrinterNotFoundFormat.FormatWith(orderEndpointName));
            }

            await orderEndpoint.PrintPreliminaryTicketAsync(
                ticket, userInfo, cancellationToken);
        }

        /// <summary>
        /// Adapts the repository's per-ticket Create to the batch delegate signature.
        /// </summary>
        private Task<Ticket[]> CreateOneByOne(Ticket[] tickets, CancellationToken cancellationToken)
        {
            return ProcessOneByOne(tickets, this.tickets.Create, cancellationToken);
        }

        /// <summary>
        /// Adapts the repository's per-ticket UpdateOrCreate to the batch delegate signature.
        /// </summary>
        private Task<Ticket[]> UpdateOrCreateOneByOne(Ticket[] tickets, CancellationToken cancellationToken)
        {
            return ProcessOneByOne(tickets, this.tickets.UpdateOrCreate, cancellationToken);
        }

        /// <summary>
        /// Writes in array order and stops at the first failure; tickets written before it stay
        /// written. A duplicate key becomes a validation exception, and results keep input
        /// positions.
        /// </summary>
        private async Task<Ticket[]> ProcessOneByOne(Ticket[] tickets, SaveTicketDelegate @delegate, CancellationToken cancellationToken)
        {
            if (tickets == null)
            {
                throw new ArgumentNullException(nameof(tickets));
            }

            // Cancellation is checked once before the loop; after that only the delegate sees the
            // token.
            cancellationToken.ThrowIfCancellationRequested();

            var result = new Ticket[tickets.Length];
            for (int i = 0; i < tickets.Length; i++)
            {
                try
                {
                    var ticket = await @delegate(
                        tickets[i], cancellationToken);

                    result[i] = ticket;
                }
                catch (StorageDuplicateKeyException exception)
                {
                    throw exception.ToValidationException();
                }
            }

            return result;
        }

        /// <summary>
        /// A closed ticket throws instead of being returned, so callers only ever edit open
        /// tickets; a missing ticket still returns null.
        /// </summary>
        private async Task<Ticket> GetEditableOpenTicketOrDefault(
            string id, PortosPrincipal user, CancellationToken cancellationToken)
        {
            Ticket ticket = await GetEditableTicketOrDefault(id, user, cancellationToken);

            if (ticket?.IsClosed == true)
            {
                throw new InvalidOperationException(Messages.TicketClosed);
            }

            return ticket;
        }

        /// <summary>
        /// Users with TicketUpdateAny skip the per-ticket access check, others go through
        /// RequireAccess; a missing ticket returns null without any access check.
        /// </summary>
        private async Task<Ticket> GetEditableTicketOrDefault(
            string id, PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (id.IsNullOrEmpty())
            {
                throw new ArgumentNullException(nameof(id));
            }

            var ticket = await this.tickets.Get(id, cancellationToken);

            if (ticket != null && !user.IsInRole(Roles.TicketUpdateAny))
            {
                user.RequireAccess(ticket);
            }

            return ticket;
        }

        /// <summary>
        /// Pairs the incoming ticket with its stored copy; a ticket without an id gets a null
        /// original.
        /// </summary>
        private async Task<TicketDelta> GetTicketDelta(
            Ticket ticket,
            PortosPrincipal user,
            CancellationToken cancellationToken)
        {
            Ticket originalTicket = null;

            // Note: Since even empty tickets are stored to the data
            // store originalTicket can be non-null for empty tickets.
            if (ticket.Id.IsNotNullNorEmpty())
            {
                originalTicket = await this.GetEditableOpenTicketOrDefault(
                    ticket.Id, user, cancellationToken);
            }

            return new TicketDelta(ticket, originalTicket);
        }

        /// <summary>
        /// Maps the delta state to a base role, adds roles for specific changes, then validates
        /// tickets that are not being deleted.
        /// </summary>
        private async Task AuthorizeTicketDelta(
            TicketDelta ticketDelta,
            TicketsUpdateAction updateMode,
            PortosPrincipal user,
            CancellationToken cancellationToken)
        {
            Ticket ticket = ticketDelta.Instance;

            Roles requiredRole;

            // A delta with none of the three flags set is rejected as an unknown state.
            if (ticketDelta.IsNew)
            {
                requiredRole = Roles.TicketCreate;
            }
            else if (ticketDelta.IsUpdated)
            {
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

            // Rename and employee-change rules apply only to updates of an existing ticket.
            if (ticketDelta.IsUpdated)
            {
                if (ticketDelta.IsNameChanged())
                {
                    user.RequireRole(Roles.TicketRename);
                }

                if (ticketDelta.IsEmployeeChanged())
                {
                    var userInfo = UserInfo.Create(user.Identity);

                    // Handing one's own ticket to someone else needs TicketHandover and taking
                    // another's needs TicketTakeover; a change between two other employees adds
                    // neither role here.
                    if (ticketDelta.IsEmployeeChangedFrom(userInfo))
                    {
                        user.RequireRole(Roles.TicketHandover);
                    }
                    else if (ticketDelta.IsEmployeeChangedTo(userInfo))
                    {
                        user.RequireRole(Roles.TicketTakeover);
                    }
                }
            }

            // Customer, discount and move rules and the second validation apply only to deltas
            // that are not deletions.
            if (!ticketDelta.IsDeleted)
            {
                if (ticketDelta.IsCustomerChanged())
                {
                    user.RequireRole(Roles.TicketSetCustomer);
                }

                    // A non-default discount without TicketSetDiscount passes only when it equals
                    // the discount of the ticket's active customer; e.g. customer 0.10 and ticket
                    // 0.10 passes, 0.15 needs the role, and no customer needs the role. Resetting
                    // to default needs no role here.
                    if (ticketDelta.IsDiscountRateChanged())
                    {
                        if (
                            ticket.DiscountRate != default &&
                            !user.IsInRole(Roles.TicketSetDiscount))
                        {
                            string customerId = ticket.Customer?.Id;
                            if (!string.IsNullOrEmpty(customerId))
                            {
                                Customer customer = await this.customers.Get(customerId, cancellationToken);
                                // A missing or inactive customer fails as a validation error on
                                // the Customer member.
                                if (customer == null || !customer.IsActive)
                                {
                                    throw new MemberValidationFailure(
                                            nameof(Ticket.Customer),
                                            ValidationMessages.CustomerDoesNotExistOrIsInactive)
                                        .ToValidationException(ticket);
                                }

                                if (ticket.DiscountRate != customer.DiscountRate)
                                {
                                    user.RequireRole(Roles.TicketSetDiscount);
                                }
                            }
                            else
                            {
                                user.RequireRole(Roles.TicketSetDiscount);
                            }
                        }
                    }

                // In Move mode a new non-empty ticket needs TicketSplit, and an update that adds
                // items needs TicketMerge.
                if (updateMode == TicketsUpdateAction.Move)
                {
                    if (ticketDelta.IsNew && !ticketDelta.Instance.IsEmpty)
                    {
                        user.RequireRole(Roles.TicketSplit);
                    }

                    if (ticketDelta.IsUpdated && ticketDelta.ItemsDelta.HasNewItems)
                    {
                        user.RequireRole(Roles.TicketMerge);
                    }

                    if (ticketDelta.IsDeleted && !ticketDelta.OriginalInstance.IsEmpty)
                    {
                        user.RequireRole(Roles.TicketMerge);
                    }
                }

                // Second validation of the ticket, now under the lock.
                await ValidateTicketAsync(
                    ticket, user, cancellationToken)
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Static item-level rules that depend only on the items delta and the user's roles.
        /// </summary>
        private static void AuthorizeItemsDelta(TicketItemsDelta itemsDelta, PortosPrincipal user)
        {
            if (itemsDelta == null)
            {
                throw new ArgumentNullException(nameof(itemsDelta));
            }

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (itemsDelta.HasDiscountChange)
            {
                user.RequireRole(Roles.TicketSetDiscount);
            }

            if (itemsDelta.ContainsQuantityChangeToNegativeValue)
            {
                user.RequireRole(Roles.Storno);
            }

            // A quantity change on a fixed-quantity item is refused whatever roles the user has.
            if (itemsDelta.ContainsUnallowedQuantityChange)
            {
                throw new InvalidOperationException(
                    "Quantity change detected on item with fixed quantity.");
            }
        }

        /// <summary>
        /// Works out the expected fiscal device name from the ticket's zone or the device settings;
        /// closing to a different one needs TicketCloseToAnyFiscal.
        /// </summary>
        private async Task AuthorizeFiscalName(PortosPrincipal user, Ticket ticket, string fiscalName, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            // An empty name also throws ArgumentNullException.
            if (string.IsNullOrEmpty(fiscalName))
            {
                throw new ArgumentNullException(nameof(fiscalName));
            }

            string expectedFiscalName = null;

            user.RequireAuthentication();

            // E.g. a ticket in zone Terrace whose default fiscal name is F1, closed to F2, needs
            // the role.
            if (ticket.Location.HasValue)
            {
                string zoneName = ticket.Location.Value.ZoneName;
                Zone zone = await this.zones.GetByName(zoneName, cancellationToken);
                // A ticket whose zone name is not found falls back to the device setting below.
                expectedFiscalName = zone?.DefaultFiscalName;
            }

            if (string.IsNullOrEmpty(expectedFiscalName))
            {
                UserProfileContext context = await this.userProfileProvider.Get(
                    user.Identity.UserName, user.Identity.DeviceName, cancellationToken);
                expectedFiscalName = context.Device.Settings.GetAsOrDefault<string>("DefaultFiscalName");
            }

            // If no fiscal name specified, the role is not required
            // since there are other controls limiting ticket close.
            // OR fiscal device is allowed
            if (!string.IsNullOrEmpty(expectedFiscalName) &&
                fiscalName != expectedFiscalName)
            {
                user.RequireRole(Roles.TicketCloseToAnyFiscal);
            }
        }

        /// <summary>
        /// Validates every ticket even after failures, re-indexing each ticket's errors by its
        /// position, then throws one ValidationException for the batch; e.g. failures on tickets 0
        /// and 2 yield errors for items 0 and 2.
        /// </summary>
        private async Task ValidateTicketsAsync(
            Ticket[] tickets, PortosPrincipal user, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            var validationErrors = new List<MemberValidationFailure>();

            for (int i = 0; i < tickets.Length; i++)
            {
                try
                {
                    await ValidateTicketAsync(
                        tickets[i], user, cancellationToken);
                }
                catch (ValidationException exception)
                {
                    foreach (MemberValidationFailure failure in exception.ValidationResult.Errors)
                    {
                        MemberValidationFailure itemFailure = failure.ToItemFailure(i);
                        validationErrors.Add(itemFailure);
                    }
                }
            }

            ValidationResult validationResult = ValidationResult.Create(validationErrors);
            if (validationResult.HasErrors)
            {
                throw new ValidationException(validationResult, tickets);
            }
        }

        /// <summary>
        /// Model validation first, then location, payments and items; each step throws at its first
        /// problem, so one ticket reports only the errors of its first failing step.
        /// </summary>
        private async Task ValidateTicketAsync(
            Ticket ticket, PortosPrincipal user, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            ticket.ValidateAndThrow();

            await this.ValidateTicketLocation(ticket, cancellationToken);
            await this.ValidateTicketPayments(ticket, cancellationToken);
            await this.ValidateTicketItems(ticket, user, cancellationToken);
        }

        /// <summary>
        /// A ticket without a location passes; otherwise the zone must exist and contain the named
        /// table.
        /// </summary>
        private async Task ValidateTicketLocation(Ticket ticket, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (!ticket.Location.HasValue)
            {
                return;
            }

            var ticketLocationValue = ticket.Location.Value;
            var zone = await zones.GetByName(ticketLocationValue.ZoneName, cancellationToken);

            if (zone == null)
            {
                string message =
                    Messages.ZoneDoesNotExistFormat.FormatWith(ticketLocationValue.ZoneName);

                throw new MemberValidationFailure(nameof(Ticket.Location), message).ToValidationException(ticket);
            }

            if (!zone.HasTableWithName(ticketLocationValue.TableName))
            {
                string message =
                    Messages.TableDoesNotExistInZoneFormat.FormatWith(
                        ticketLocationValue.TableName, ticketLocationValue.ZoneName);

                throw new MemberValidationFailure(nameof(Ticket.Location), message).ToValidationException(ticket);
            }
        }

        private async Task ValidateTicketPayments(Ticket ticket, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Tickets without payments skip both lookups.
            if (ticket.HasPayments)
            {
                // Should be no problem to retrieve all currencies
                // because we expect the number to be small.
                var allCurrencies = await this.currencies.GetAll(cancellationToken);
                string[] currencyLabels = allCurrencies.Select(c => c.Label).ToArray();

                // Should be no problem to retrieve all active payment types
                // because we expect the number to be small.
                var paymentTypeQuery = new PaymentTypeQuery();
                paymentTypeQuery.Filter.IsActive.Equal(true);
                var allActivePaymentTypes = await this.paymentTypes.GetAll(paymentTypeQuery, cancellationToken);
                // Compared by number against active types only, so a payment type that exists but
                // is inactive fails.
                byte[] paymentTypeNumbers = allActivePaymentTypes.Items.Select(k=>k.Number).ToArray();

                foreach (var payment in ticket.Payments)
                {
                    // E.g. a payment whose currency label is not among the stored currencies fails
                    // on the Payments member.
                    if (!currencyLabels.Contains(payment.Amount.CurrencyLabel))
                    {
                        throw new MemberValidationFailure(
                                nameof(Ticket.Payments),
                                ValidationMessages.TicketPaymentCurrencyNotFound)
                            .ToValidationException(ticket);
                    }

                    if (!paymentTypeNumbers.Contains(payment.PaymentType.Number))
                    {
                        throw new MemberValidationFailure(
                                nameof(Ticket.Payments),
                                ValidationMessages.TicketPaymentContainsInactivePaymentType)
                            .ToValidationException(ticket);
                    }
                }
            }
        }

        private async Task ValidateTicketItems(
            Ticket ticket, PortosPrincipal user, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Empty tickets skip every item check, including the user profile lookup.
            if (!ticket.IsEmpty)
            {
                user.RequireAuthentication();

                TicketItems ticketItems = ticket.Items;

                var userProfile = await this.userProfileProvider.Get(
                    user.Identity.UserName, user.Identity.DeviceName, cancellationToken);

                // MaxQuantity caps every item's quantity: 0 turns the check off, and a missing
                // Settings object gives null, which makes each comparison false. E.g. a cap of 10
                // rejects an item of 12.
                decimal? settingsMaxQuantity = userProfile.Device.Settings?.GetAsOrDefault<decimal>("MaxQuantity");

                if (settingsMaxQuantity != 0 && ticketItems.Any(
                    i => i.Quantity.Amount > settingsMaxQuantity))
                {
                    string message =
                        ValidationMessages.TicketItemMaxQuantityExceededFormat.FormatWith(settingsMaxQuantity);

                    throw new MemberValidationFailure(nameof(Ticket.Items), message)
                        .ToValidationException(ticket);
                }

                // Each order endpoint named by an item must exist among all stored endpoints; the
                // endpoint list is loaded only if some item names one.
                string[] ticketItemOrderEndpointNames = ticketItems.GetOrderEndpointNames();

                if (ticketItemOrderEndpointNames.Length > 0)
                {
                    var query = new OrderEndpointQuery();
                    var allOrderEndpoints = await this.orderEndpoints.GetAll(query, cancellationToken);
                    IEnumerable<string> orderEndpointNames = allOrderEndpoints.Items.Select(o => o.Name);

                    if (ticketItemOrderEndpointNames.Any(
                        ticketItemEndpointName => !orderEndpointNames.Contains(ticketItemEndpointName)))
                    {
                        throw new MemberValidationFailure(
                                nameof(Ticket.Items),
                                ValidationMessages.TicketItemsContainsNonexistingOrderEndpoint)
                            .ToValidationException(ticket);
                    }
                }
            }
        }
    }
}
