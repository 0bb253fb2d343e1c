/*
 * Manages orders: authenticated or authorized users can read and delete them, ticket changes that
 * report pending items create numbered orders, and processing sends each endpoint context of an
 * order to its device. The constructor subscribes to TicketChangedEvent, so order creation is
 * driven by the event aggregator rather than by callers. Processing and the SetStatus overloads
 * follow one pattern: take a per-order lock from the resource locker, reload the order, change it,
 * save it through UpdateOrCreate, then raise the in-process event and the notification while the
 * lock is still held.
 */
using Microsoft.Extensions.Logging;
using CyroRex.mPOS.Core;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Interfaces.Events;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Events;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models.Security;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Services;
using CyroRex.mPOS.Core.Validators;
using CyroRex.mPOS.OrderManagement.Helpers;
using CyroRex.mPOS.OrderManagement.Redirections;
using CyroRex.NData.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.Data.Exceptions;
using CyroRex.mPOS.Core.Models.Deltas;


namespace CyroRex.mPOS.OrderManagement
{
    /// <summary>
    /// NotificationService and RaiseResourceUpdatedEvent, used after every write, are not declared
    /// here and come from NotificationServiceBase.
    /// </summary>
    public sealed class OrderService : NotificationServiceBase, IOrderService
    {
        private readonly IEventAggregator eventAggregator;
        private readonly ILogger logger;
        private readonly IOrderNumberingManager orderNumberingManager;
        private readonly IOrderEndpointManager orderEndpointManager;
        private readonly IOrderRepository orderRepository;
        private readonly IOrderEndpointRedirectionsService redirectionsService;
        /// <summary>
        /// Used as LockAsync&lt;Order&gt;(id) around each load, change and save sequence; the
        /// returned object is disposed at the end of a using block.
        /// </summary>
        private readonly IResourceLocker resourceLocker;

        public OrderService(
            ILoggerFactory loggerFactory,
            IEventAggregator eventAggregator,
            INotificationService notificationService,
            IOrderNumberingManager orderNumberingManager,
            IOrderEndpointManager orderEndpointManager,
            IOrderRepository orderRepository,
            IOrderEndpointRedirectionsService redirectionsService,
            IResourceLocker resourceLocker
        ) : base(eventAggregator, notificationService)
        {
            if (loggerFactory is null) throw new ArgumentNullException(nameof(loggerFactory));

            logger = loggerFactory.CreateLogger<OrderService>();
            this.eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            this.orderNumberingManager = orderNumberingManager ?? throw new ArgumentNullException(nameof(orderNumberingManager));
            this.orderEndpointManager = orderEndpointManager ?? throw new ArgumentNullException(nameof(orderEndpointManager));
            this.orderRepository = orderRepository ?? throw new ArgumentNullException(nameof(orderRepository));
            this.redirectionsService = redirectionsService ?? throw new ArgumentNullException(nameof(redirectionsService));
            this.resourceLocker = resourceLocker ?? throw new ArgumentNullException(nameof(resourceLocker));

            // The subscription ties order creation to ticket changes for the lifetime of this
            // service; the handler runs creation synchronously.
            this.eventAggregator.GetEvent<TicketChangedEvent>().Subscribe(OnTicketChanged);
        }

        public Task<long> Count(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();
            return orderRepository.Count(cancellationToken);
        }

        public Task<long> Count(PortosPrincipal user, OrderQueryFilter filter, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();
            return orderRepository.Count(filter, cancellationToken);
        }

        /// <summary>
        /// Returns the repository itself as the IQueryable, so filtering and execution happen
        /// later, when the caller enumerates.
        /// </summary>
        public IQueryable<Order> GetAll(PortosPrincipal user)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();
            return orderRepository;
        }

        public Task<Order[]> GetAll(PortosPrincipal user, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();
            return orderRepository.GetAll(cancellationToken);
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IOrderService reference.
        /// </summary>
        Task<IQueryResult<Order>> IOrderService.GetAll(PortosPrincipal user, OrderQuery query, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();
            return orderRepository.GetAll(query, cancellationToken);
        }

        public Task<Order> Get(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();
            return orderRepository.Get(id, cancellationToken);
        }

        public async Task<Order> Delete(PortosPrincipal user, string id, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            if (id.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(id));
            }

            // Needs the OrderDelete role rather than the plain authentication that the read
            // methods require.
            user.RequireRole(Roles.OrderDelete);

            var affectedOrder = await orderRepository.Delete(id, cancellationToken);

            // A null result means nothing was deleted; then no event is raised and null is
            // returned.
            if (affectedOrder != null)
            {
                // Raises the in-process event through RaiseResourceUpdatedEvent, then the deleted
                // notification for "orders".
                RaiseResourceUpdatedEvent(user, affectedOrder);
                await NotificationService.RaiseResourceDeletedAsync(user, "orders", affectedOrder, cancellationToken);
            }

            return affectedOrder;
        }

        public async Task<Order[]> Process(PortosPrincipal user, ProcessOrdersContext context, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            user.RequireRole(Roles.OrderProcess);

            // Validation runs before any query, so an invalid context fails without touching the
            // repository.
            ValidationHelper.Validate<ProcessOrdersContext, ProcessOrdersContextValidator>(context);

            var ordersToProcess = await GetOrdersToProcess(context, cancellationToken);

            // ToArray starts every ProcessOrder at once, so orders run concurrently under their
            // own locks; Task.WhenAll returns results in the order of ordersToProcess and rethrows
            // the first failure if any order throws.
            var tasks = ordersToProcess.Select(order => ProcessOrder(user, order.Id, cancellationToken)).ToArray();

            logger.LogDebug("Processing orders by {ticketsCount} ticket id's {ticketIds}. Found {ordersCount} orders to process.",
                context.TicketIds.Count,
                string.Join(" ,", context.TicketIds),
                ordersToProcess.Count
            );

            return await Task.WhenAll(tasks);
        }

        private async Task<IReadOnlyList<Order>> GetOrdersToProcess(ProcessOrdersContext context, CancellationToken cancellationToken)
        {
            if (context is null) throw new ArgumentNullException(nameof(context));

            // An empty ticket id list throws instead of running a query.
            if (context.TicketIds.Count == 0)
            {
                throw new InvalidOperationException("No ticket Id's specified.");
            }

            var ticketIds = context.TicketIds;
            // Selects unprocessed, processable orders of the given tickets. ProcessOrder checks
            // the same flags again under the lock, because another caller may process an order
            // between this query and that lock.
            var query = new OrderQuery();
            query.Filter.TicketId.In(ticketIds);
            query.Filter.IsProcessable.Equal(true);
            query.Filter.IsProcessed.Equal(false);

            var queryResult = await orderRepository.GetAll(query, cancellationToken);

            return queryResult.Items;
        }

        private async Task<Order> ProcessOrder(PortosPrincipal user, string orderId, CancellationToken cancellationToken)
        {
            if (user is null)
            {
                throw new ArgumentNullException(nameof(user));
            }

            logger.LogDebug("Beginning execution of order with id {orderId}. Acquiring lock...", orderId);

            // The lock spans the reload, device calls, save and notifications, so Process or
            // SetStatus on the same order waits until this call finishes.
            using (var locker = await resourceLocker.LockAsync<Order>(orderId, cancellationToken).ConfigureAwait(false))
            {
                // Reloaded inside the lock, so the flags checked below include changes made before
                // the lock was obtained.
                var order = await orderRepository.Get(orderId, cancellationToken).ConfigureAwait(false);

                if (order is null)
                {
                    throw new ArgumentException("Order was not found.", nameof(orderId));
                }

                logger.LogDebug("Lock acquired for order #{orderNumber} with id {orderId}", order.Number, orderId);

                // These orders are returned unchanged, without saving or events, so a repeated
                // Process for the same tickets does not send them to devices again.
                if (order.IsProcessed || !order.IsProcessable)
                {
                    logger.LogDebug("Order #{orderNumber} with id {orderId} is already processed or is not processable", order.Number, orderId);
                    return order;
                }

                // Retrieve processable endpoint contexts
                var endpointOrderContexts = order.GetProcessableEndpointOrderContexts();

                if (endpointOrderContexts.Length == 0)
                {
                    logger.LogDebug("No processable context found for order #{orderNumber}.", order.Number);
                    return order;
                }

                // Prepare endpoint devices for processing
                var processOrderInvoker = new ProcessOrderInvoker();

                // redirectionContext stays null when no redirection applies; the ?. below then
                // skips the lookup.
                if (redirectionsService.TryGetRedirectionContext(order, out var redirectionContext))
                {
                    logger.LogDebug("Applicable redirection(s) found for order #{orderNumber}.", order.Number);
                }

                foreach (var endpointOrderContext in endpointOrderContexts)
                {
                    var endpointName = endpointOrderContext.EndpointName;
                    string redirectedEndpointName = null;

                    // The comparison with true is needed because ?. yields bool?; a null context
                    // makes it false and redirectedEndpointName stays null.
                    if (redirectionContext?.TryGetRedirectedOrderEndpointName(endpointName, out redirectedEndpointName) == true)
                    {
                        logger.LogDebug("Redirection applied for order #{orderNumber}: {originalEndpointName} -> {redirectedEndpointName}", order.Number, endpointName, redirectedEndpointName);
                    }

                    // Falls back to the endpoint's own name when no redirected name was set.
                    var device = await orderEndpointManager.GetDevice(redirectedEndpointName ?? endpointName, cancellationToken).ConfigureAwait(false);

                    // Endpoints whose name yields no device are skipped silently, and their
                    // contexts are not sent anywhere.
                    if (device != null)
                    {
                        processOrderInvoker.Add(device, endpointOrderContext);
                    }
                }

                // Initiate order processing and wait for it to complete
                await Task.WhenAll(processOrderInvoker.InvokeAll()).ConfigureAwait(false);

                // The count is of processable contexts and includes any skipped for lack of a
                // device.
                logger.LogDebug("Invoker completes exection of order #{orderNumber} on {orderEndpointCounts} endpoint(s).", order.Number, endpointOrderContexts.Length);

                // Saved only after every device call has finished; the stored order replaces the
                // local one.
                order = await UpdateOrCreate(order, cancellationToken).ConfigureAwait(false);

                RaiseResourceUpdatedEvent(user, order);
                await NotificationService.RaiseResourceUpdatedAsync(user, "orders", order, cancellationToken).ConfigureAwait(false);

                logger.LogDebug("Execution of order #{orderNumber} is now completed.", order.Number);

                return order;
            }
        }

        /// <summary>
        /// Turns a DuplicateKeyException from the repository into a validation exception through
        /// ToValidationException; other exceptions propagate unchanged.
        /// </summary>
        private async Task<Order> UpdateOrCreate(Order order, CancellationToken cancellationToken)
        {
            try
            {
                order = await orderRepository.UpdateOrCreate(order, cancellationToken);
                return order;

            }
            catch (DuplicateKeyException ex)
            {
                throw ex.ToValidationException();
            }
        }

        /// <summary>
        /// Applies context.Status through SetOrderItemsStatus with no item or endpoint filter. A
        /// missing order throws ArgumentException whose message is the text "id".
        /// </summary>
        public async Task<Order> SetStatus(PortosPrincipal user, string id, OrderStatusContext context, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();
            if (context is null) throw new ArgumentNullException(nameof(context));
            
            var status = context.Status;

            using (await resourceLocker.LockAsync<Order>(id, cancellationToken))
            {
                var order = await orderRepository.Get(id, cancellationToken);
                if (order is null) throw new ArgumentException(nameof(id));

                order.SetOrderItemsStatus(status);

                order = await UpdateOrCreate(order, cancellationToken);

                RaiseResourceUpdatedEvent(user, order);
                await NotificationService.RaiseResourceUpdatedAsync(user, "orders", order, cancellationToken);
                return order;
            }
        }

        /// <summary>
        /// Uses the same lock, reload, save and notify sequence, but passes itemId so
        /// SetOrderItemStatus targets one item.
        /// </summary>
        public async Task<Order> SetStatus(PortosPrincipal user, string id, uint itemId, OrderStatusContext context, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();
            if (context is null) throw new ArgumentNullException(nameof(context));

            var status = context.Status;

            using (await resourceLocker.LockAsync<Order>(id, cancellationToken))
            {
                var order = await orderRepository.Get(id, cancellationToken);
                if (order is null) throw new ArgumentException(nameof(id));

                order.SetOrderItemStatus(itemId, status);

                order = await UpdateOrCreate(order, cancellationToken);

                RaiseResourceUpdatedEvent(user, order);
                await NotificationService.RaiseResourceUpdatedAsync(user, "orders", order, cancellationToken);
                return order;
            }
        }
        
        /// <summary>
        /// Passes endpointName to SetOrderItemsStatus, which scopes the status change by endpoint.
        /// </summary>
        public async Task<Order> SetStatus(PortosPrincipal user, string id, string endpointName, OrderStatusContext context, CancellationToken cancellationToken)
        {
            if (user is null) throw new ArgumentNullException(nameof(user));
            user.RequireAuthentication();
            if (context is null) throw new ArgumentNullException(nameof(context));

            var status = context.Status;

            using (await resourceLocker.LockAsync<Order>(id, cancellationToken))
            {
                var order = await orderRepository.Get(id, cancellationToken);
                if (order is null) throw new ArgumentException(nameof(id));

                order.SetOrderItemsStatus(endpointName, status);

                order = await UpdateOrCreate(order, cancellationToken);
                
                RaiseResourceUpdatedEvent(user, order);
                await NotificationService.RaiseResourceUpdatedAsync(user, "orders", order, cancellationToken);
                return order;
            }
        }

        /// <summary>
        /// Runs on the publisher's thread. Deletions are ignored; for other actions,
        /// AsyncHelper.RunSync runs the async creation to completion and blocks the publisher until
        /// then.
        /// </summary>
        private void OnTicketChanged(TicketChangedEvent e)
        {
            if (e is null) throw new ArgumentNullException(nameof(e));

            if (e.Action == ResourceChangeAction.Deleted)
            {
                return;
            }

            var userInfoIdentity = e.User;
            var ticket = e.Resource;
            var ticketDelta = e.TicketDelta;
            var ticketItemsDelta = ticketDelta.ItemsDelta;

            try
            {
                AsyncHelper.RunSync(() => OnTicketChanged(ticket, ticketItemsDelta, userInfoIdentity, CancellationToken.None));
            }
            catch (Exception ex)
            {
                // A failure inside the creation is logged here and does not propagate to the code
                // that published the ticket change.
                logger.LogError(ex, "Vytvorenie objednávok na základe aktualizácie účtu zlyhalo");
            }
        }

        private async Task OnTicketChanged(Ticket ticket, TicketItemsDelta ticketItemsDelta, UserInfoIdentity userInfoIdentity, CancellationToken cancellationToken)
        {
            if (ticket is null) throw new ArgumentNullException(nameof(ticket));
            if (ticketItemsDelta is null) throw new ArgumentNullException(nameof(ticketItemsDelta));
            if (userInfoIdentity is null) throw new ArgumentNullException(nameof(userInfoIdentity));

            var user = UserInfo.Create(userInfoIdentity);

            // Only deltas flagged HasOrderPending create an order; other ticket changes do nothing
            // here.
            if (ticketItemsDelta.HasOrderPending)
            {
                // The number is taken before the order is stored, so a failed Create still uses it
                // up; with OrderNumberingManager, numbers cycle from 1 to 1000 and repeat.
                var orderNumber = await orderNumberingManager.GetOrderNumber();

                var orderOriginDeviceName = userInfoIdentity.DeviceName;
                var orderTicketInfo = new OrderTicketInfo(ticket);
                
                var order = Order.Crate(ticketItemsDelta, orderTicketInfo, orderOriginDeviceName, orderNumber, user);
                // The repository's returned order replaces the local one, so the log below shows
                // its stored Id and Number.
                order = await orderRepository.Create(order, cancellationToken);

                // 400 is only an initial capacity, and the builder grows for long item lists.
                var stringBuilder = new StringBuilder(400);
                stringBuilder.AppendLine($"Order #{order.Number} created, based on ticket change by '{user.UserName}'@'{orderOriginDeviceName}'.");
                stringBuilder.AppendLine($" - ticket id: '{ticket.Id}', ticket name: '{ticket.Name}'");
                stringBuilder.AppendLine($" - order id: '{order.Id}', order items:");

                // Items are counted from 1 in the log, for example "item 2/3" for the second of
                // three.
                for (int i = 0, n = order.Items.Count; i < n; i++)
                {
                    var item = order.Items[i];
                    stringBuilder.AppendLine($"   - item {i + 1}/{n}: {item.Quantity.Amount}x '{item.Plu.Name}' (#{item.Plu.Code}, {item.Plu.StockName})");
                }

                logger.LogDebug(
                    stringBuilder.ToString());
            }
        }
    }
}
