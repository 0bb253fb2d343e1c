/*
 * Manages order endpoints keyed by their name, converting between domain models and the client's
 * order endpoint API. Each public operation hands a local delegate to the matching ManagerBase
 * method, which decides when to call it. The delegate makes the API call and converts the returned
 * DTO with ToModel. Where it catches errors, it either reshapes validation errors or maps a 404 to
 * null. The client is the only state this class holds, and the base is built with the
 * "orderEndpoints" notification store options.
 */
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using Microsoft.Extensions.Logging;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Core.DTOs;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data;

internal sealed class OrderEndpointManager : ManagerBase<OrderEndpoint>, IOrderEndpointManager
{
    private readonly IPortosClient portosClient;

    public OrderEndpointManager(
        IPortosClient portosClient,
        IAuthManager authManager,
        IResourceNotificationClient notificationClient,
        IEventAggregator eventAggregator,
        ILoggerFactory loggerFactory)
        : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory)
    {
        // A null client fails here at construction, not later inside a delegate where the error
        // would surface far from its cause.
        this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
    }

    #region Notification data store options

    /// <summary>
    /// Static because it is evaluated inside the base constructor call, before any instance field
    /// has been assigned.
    /// </summary>
    private static NotificationDataStoreOptions CreateNotificationDataStoreOptions() =>
        new("orderEndpoints");

    #endregion Notification data store options

    #region IOrderEndpointManager

    public Task<IReadOnlyList<OrderEndpoint>> GetAllAsync(CancellationToken cancellationToken)
    {
        // Forwards to the query overload with a freshly constructed OrderEndpointQuery.
        return GetAllAsync(new OrderEndpointQuery(), cancellationToken);
    }

    public async Task<IReadOnlyList<OrderEndpoint>> GetAllAsync(OrderEndpointQuery query, CancellationToken cancellationToken)
    {
        // The base receives both the query and the delegate; only the Items of the resulting
        // QueryResult reach the caller, so any other data the result carries is dropped here.
        var result = await GetAllAsync(query, GetAllAsyncDelegate, cancellationToken)
                .ConfigureAwait(false);

        return result.Items;

        async Task<CyroRex.Data.Querying.QueryResult<OrderEndpoint>> GetAllAsyncDelegate(OrderEndpointQuery query, CancellationToken cancellationToken)
        {
            var result = await this.portosClient
                .GetOrderEndpointsApi()
                .GetAllAsync(query, cancellationToken)
                .ConfigureAwait(false);

            // ToQueryResult pairs the API response with the original query and maps each item to a
            // model through ToModel.
            return result.ToQueryResult(query, i => i.ToModel());
        }
    }

    public Task<OrderEndpoint?> GetByNameAsync(string orderEndpointName, CancellationToken cancellationToken)
    {
        // The endpoint name is the id the base works with.
        return GetByIdAsync(orderEndpointName, GetByNameAsyncDelegate, cancellationToken);

        async Task<OrderEndpoint?> GetByNameAsyncDelegate(string key, CancellationToken cancellationToken)
        {
            // The check sits inside the delegate, so a blank name only throws if the base actually
            // invokes the delegate.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));
            }

            var result = await this.portosClient
                .GetOrderEndpointsApi()
                .GetAsync(key, cancellationToken)
                .ConfigureAwait(false);

            return result.ToModel();
        }
    }

    public Task<OrderEndpoint> UpdateOrCreateAsync(OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
    {
        return UpdateOrCreateAsync(orderEndpoint, UpdateOrCreateAsyncDelegate, cancellationToken);

        async Task<OrderEndpoint> UpdateOrCreateAsyncDelegate(OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
        {
            var dto = OrderEndpointDto.Create(orderEndpoint);
            var client = this.portosClient.GetOrderEndpointsApi();
            try
            {
                // Only UpdateAsync is called here, keyed by the model's current Name, with no
                // separate create call in this path.
                var result = await client
                    .UpdateAsync(orderEndpoint.Name, dto, cancellationToken)
                    .ConfigureAwait(false);

                return result.ToModel();
            }
            catch (ApiValidationResponseException e)
            {
                // API validation failures are replaced by the exception FlattenMessage returns;
                // any other exception passes through unchanged.
                throw e.FlattenMessage();
            }
        }
    }

    public Task<OrderEndpoint> CreateAsync(OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
    {
        return CreateAsync(orderEndpoint, CreateAsyncDelegate, cancellationToken);

        async Task<OrderEndpoint> CreateAsyncDelegate(OrderEndpoint orderEndpoint, CancellationToken cancellationToken)
        {
            var client = this.portosClient.GetOrderEndpointsApi();
            var dto = OrderEndpointDto.Create(orderEndpoint);
            try
            {
                // Same shape as the update delegate, but no key is sent; the DTO alone describes
                // the new endpoint.
                var result = await client
                    .CreateAsync(dto, cancellationToken)
                    .ConfigureAwait(false);

                return result.ToModel();
            }
            catch (ApiValidationResponseException e)
            {
                throw e.FlattenMessage();
            }
        }
    }

    public Task<OrderEndpoint?> DeleteByNameAsync(string orderEndpointName, CancellationToken cancellationToken)
    {
        return DeleteByIdAsync(orderEndpointName, DeleteAsyncDelegate, cancellationToken);

        async Task<OrderEndpoint?> DeleteAsyncDelegate(string key, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));
            }

            var client = this.portosClient.GetOrderEndpointsApi();
            try
            {
                var result = await client
                    .DeleteAsync(key, cancellationToken)
                    .ConfigureAwait(false);

                return result.ToModel();
            }
            catch (ApiResponseException e) when (e.HttpResponseMessage.StatusCode == HttpStatusCode.NotFound)
            {
                return default;
            }
        }
    }

    #endregion IOrderEndpointManager
}
