/*
 * Reads and changes orders through the client's orders API, with the base set up under the
 * "orders" notification store options. Listing goes through ManagerBase with a local delegate.
 * ProcessAsync and SetOrderStatusAsync call the API directly and then report the returned orders
 * as Updated through OnDataChanged, so change listeners learn of edits made from here.
 */
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Microsoft.Extensions.Logging;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal class OrderManager : ManagerBase<Order>, IOrderManager
{
    private readonly IPortosClient portosClient;

    public OrderManager(
        IPortosClient portosClient,
        IAuthManager authManager,
        IResourceNotificationClient notificationClient,
        IEventAggregator eventAggregator,
        ILoggerFactory loggerFactory)
        : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
    {
        // Fails at construction on a null client so later API calls never meet a null field.
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }

    #region Notification data store options

    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions() =>
        new("orders");

    #endregion Notification data store options

    #region IOrderManager

    public async Task<IReadOnlyList<Order>> GetAllAsync(OrderQuery query, CancellationToken cancellationToken)
    {
        var result = await GetAllAsync(query, GetAllDelegateAsync, cancellationToken)
                .ConfigureAwait(false);

        return result.Items;

        async Task<CyroRex.Data.Querying.QueryResult<Order>> GetAllDelegateAsync(OrderQuery query, CancellationToken cancellationToken)
        {
            var result = await this.portosClient
                .GetOrdersApi()
                .GetAllAsync(query, cancellationToken)
                .ConfigureAwait(false);

            // Each DTO in the response is converted with ToModel and wrapped together with the
            // original query.
            return result.ToQueryResult(query, i => i.ToModel());
        }
    }

    public async Task<IReadOnlyList<Order>> ProcessAsync(ProcessOrdersContext context, CancellationToken cancellationToken)
    {
        var dtos = await this.portosClient
            .GetOrdersApi()
            .ProcessAsync(context, cancellationToken)
            .ConfigureAwait(false);

        // Materialized once so the length check, the change notification and the return value all
        // share the same array.
        var models = dtos
            .Select(i => i.ToModel())
            .ToArray();

        // An empty result raises no change event; if processing returns zero orders, the caller
        // just gets an empty array.
        if (models.Length > 0)
        {
            OnDataChanged(ResourceChangeAction.Updated, models);
        }

        return models;
    }

    public async Task<Order> SetOrderStatusAsync(string orderId, OrderStatus orderStatus, CancellationToken cancellationToken)
    {
        // An already-cancelled token throws here, before any client lookup or request is made.
        cancellationToken.ThrowIfCancellationRequested();

        var client = this.portosClient.GetOrdersApi();

        // The new status travels wrapped in an OrderStatusContext, which is the request body for
        // SetStatusAsync.
        var newOrderStatus = new OrderStatusContext()
        {
            Status = orderStatus
        };

        var result = await client
            .SetStatusAsync(orderId, newOrderStatus, cancellationToken)
            .ConfigureAwait(false);

        var model = result.ToModel();

        // Reported as Updated straight after the server confirms the new status.
        OnDataChanged(ResourceChangeAction.Updated, model);

        return model;
    }

    #endregion IOrderManager
}
