using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

/// <summary>
///     Represents an API client for managing order operations.
/// </summary>
public sealed class OrderApiClient
{
    /// <summary>
    /// All requests go through this shared client.
    /// </summary>
    private readonly IPortosApiClient api;

    /// <summary>
    /// A null api fails at construction.
    /// </summary>
    internal OrderApiClient(IPortosApiClient api) => this.api = api ?? throw new ArgumentNullException(nameof(api));

    /// <summary>
    ///     Gets all registered orders.
    /// </summary>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the query result on completion.
    /// </returns>
    /// <inheritdoc cref="GetAllAsync(OrderQuery, CancellationToken)" />
    public Task<QueryResultDto<OrderDto>> GetAllAsync(CancellationToken cancellationToken)
        => GetAllAsync(new OrderQuery(), cancellationToken);

    /// <summary>
    ///     Gets all registered order that match the specified query options.
    /// </summary>
    /// <param name="query">The query options to match the queried orders.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the query result on completion.
    /// </returns>
    public Task<QueryResultDto<OrderDto>> GetAllAsync(OrderQuery query, CancellationToken cancellationToken)
    {
        // Only this list method rejects a null query; the device and fiscal lists do not.
        if (query is null)
            throw new ArgumentNullException(nameof(query));

        string requestUri = ApiUrlHelper.GetResourcesUrl("api/v2/orders", query);

        return
            api.CreateGetRequest(requestUri)
                .SetAuthorize()
                .SendAsync<QueryResultDto<OrderDto>>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Gets an existing order by its id.
    /// </summary>
    /// <param name="id">The id of an existing order.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the order on completion.
    /// </returns>
    public Task<OrderDto?> GetAsync(string id, CancellationToken cancellationToken)
    {
        // A blank id is rejected before it goes into the path.
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/orders/{id}", id);

        return
            api.CreateGetRequest(requestUri)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Processes orders using the specified context.
    /// </summary>
    /// <param name="context">The context to use to process order.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the processed orders on completion.
    /// </returns>
    public Task<OrderDto[]?> ProcessAsync(ProcessOrdersContext context, CancellationToken cancellationToken)
    {
        // A null context is rejected before serialization.
        if (context is null)
            throw new ArgumentNullException(nameof(context));

        // The result is an array because one call can process more than one order.
        return
            api.CreatePostRequest("api/v2/orders/process", context)
                .SetAuthorize()
                .SendAsync<OrderDto[]>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Removes an existing order by its id.
    /// </summary>
    /// <param name="id">The id of an order to remove.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the removed order on completion.
    /// </returns>
    public Task<OrderDto?> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        // Blank ids are rejected as in GetAsync.
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/orders/{id}", id);

        return
            api.CreateDeleteRequest(requestUri)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Sets dispense status of an existing order.
    /// </summary>
    /// <param name="id">The Id of an order to set the status.</param>
    /// <param name="statusContext">The order status context.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the order on completion.
    /// </returns>
    public Task<OrderDto?> SetStatusAsync(string id, OrderStatusContext statusContext,
                                          CancellationToken cancellationToken)
    {
        // The id is checked before the context, so a blank id is reported first.
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        if (statusContext is null)
            throw new ArgumentNullException(nameof(statusContext));

        string requestUri = ApiUrlHelper.GetResourceUrl("api/v2/orders/{id}/status", id);

        return
            api.CreatePostRequest(requestUri, statusContext)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Sets dispense status of an order item.
    /// </summary>
    /// <param name="id">The Id of an order to set the status.</param>
    /// <param name="itemId">The Id of an order item to set the status.</param>
    /// <param name="statusContext">The order status context.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the order on completion.
    /// </returns>
    public Task<OrderDto?> SetStatusAsync(
        string id, uint itemId, OrderStatusContext statusContext, CancellationToken cancellationToken)
    {
        // itemId is a uint, so it cannot be negative and needs no check.
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        if (statusContext is null)
            throw new ArgumentNullException(nameof(statusContext));

        // Two slots are filled here, so an anonymous object is used instead of GetResourceUrl; the
        // property names have to match the template variables, id and itemId.
        string requestUri = UriHelper.CreateUri("api/v2/orders/{id}/items/{itemId}/status", new { id, itemId });

        return
            api.CreatePostRequest(requestUri, statusContext)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }

    /// <summary>
    ///     Sets dispense status of an order item.
    /// </summary>
    /// <param name="id">The Id of an order to set the status.</param>
    /// <param name="endpointName">The name of an order item endpoint to set the status.</param>
    /// <param name="statusContext">The order status context.</param>
    /// <param name="cancellationToken">A <see cref="CancellationToken" /> to cancel the operation.</param>
    /// <returns>
    ///     The returned asynchronous task yields the order on completion.
    /// </returns>
    public Task<OrderDto?> SetStatusAsync(
        string id, string endpointName, OrderStatusContext statusContext, CancellationToken cancellationToken)
    {
        // The id and the endpoint name are both checked, because each fills a path slot.
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        if (string.IsNullOrWhiteSpace(endpointName))
            throw new ArgumentException($"'{nameof(endpointName)}' cannot be null or whitespace", nameof(endpointName));

        if (statusContext is null)
            throw new ArgumentNullException(nameof(statusContext));

        // The property names id and endpointName have to match the template variables, or that
        // slot is left unfilled.
        string requestUri = UriHelper.CreateUri("api/v2/orders/{id}/endpoints/{endpointName}/status", new { id, endpointName });

        return
            api.CreatePostRequest(requestUri, statusContext)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
    }
}
