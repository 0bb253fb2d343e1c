 /*
  * Wraps the order endpoint resource of the Portos HTTP API in typed async calls for listing,
  * reading, creating, replacing and deleting entries. Each public method checks its arguments and
  * builds a relative URL under api/v2/orderendpoints. It then asks the injected IPortosApiClient
  * for a request of the matching HTTP verb, marks it for authorization, sends it with the caller's
  * token and passes the resulting task through EnsureResponseDataAsync. Single entries are
  * addressed by name through GetOrderEndpointUrl, so get, update and delete all reject bad names
  * the same way. The class keeps no state besides the api reference.
  */
 using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.ApiClient;

public sealed class OrderEndpointApiClient
{
    private readonly IPortosApiClient api;

    internal OrderEndpointApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    /// <summary>
    /// Lists with a fresh default OrderEndpointQuery, so the URL carries only what that object's
    /// defaults produce.
    /// </summary>
    public Task<QueryResultDto<OrderEndpointDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new OrderEndpointQuery(), cancellationToken);
    }

    /// <summary>
    /// The methods return the task without awaiting it, so argument exceptions come from the call
    /// itself, before any request exists, rather than when the task is awaited.
    /// </summary>
    public Task<QueryResultDto<OrderEndpointDto>> GetAllAsync(OrderEndpointQuery query, CancellationToken cancellationToken)
    {
        if (query == null)
            throw new ArgumentNullException(nameof(query));

        var url = ApiUrlHelper.GetResourcesUrl("api/v2/orderendpoints", query);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<QueryResultDto<OrderEndpointDto>>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<OrderEndpointDto> GetAsync(string orderEndpointName, CancellationToken cancellationToken)
    {
        var url = GetOrderEndpointUrl(orderEndpointName);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<OrderEndpointDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<OrderEndpointDto> CreateAsync(OrderEndpointDto orderEndpoint, CancellationToken cancellationToken)
    {
        if (orderEndpoint == null)
            throw new ArgumentNullException(nameof(orderEndpoint));

        return api.CreatePostRequest("api/v2/orderendpoints", orderEndpoint)
                  .SetAuthorize()
                  .SendAsync<OrderEndpointDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<OrderEndpointDto> UpdateAsync(string orderEndpointName, OrderEndpointDto orderEndpoint, CancellationToken cancellationToken)
    {
        if (orderEndpoint == null)
            throw new ArgumentNullException(nameof(orderEndpoint));

        var url = GetOrderEndpointUrl(orderEndpointName);

        return api.CreatePutRequest(url, orderEndpoint)
                  .SetAuthorize()
                  .SendAsync<OrderEndpointDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<OrderEndpointDto> DeleteAsync(string orderEndpointName, CancellationToken cancellationToken)
    {
        var url = GetOrderEndpointUrl(orderEndpointName);

        return api.CreateDeleteRequest(url)
                  .SetAuthorize()
                  .SendAsync<OrderEndpointDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Shared by get, update and delete. A null, empty or whitespace-only name such as "  " throws
    /// ArgumentException synchronously, and any other name goes to the helper to fill the {id} slot
    /// of the template.
    /// </summary>
    private static string GetOrderEndpointUrl(string orderEndpointName)
    {
        if (string.IsNullOrWhiteSpace(orderEndpointName))
            throw new ArgumentException($"'{nameof(orderEndpointName)}' cannot be null or whitespace", nameof(orderEndpointName));

        return ApiUrlHelper.GetResourceUrl("api/v2/orderendpoints/{id}", orderEndpointName);
    }
}
