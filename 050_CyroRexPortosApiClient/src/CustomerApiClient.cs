/*
 * Exposes customer list, get, create, update and delete calls over the customers routes. Each call
 * checks its arguments, builds a relative URL with ApiUrlHelper, and sends an authorized request
 * through the shared IPortosApiClient. The typed response data is unwrapped and returned. Id-based
 * calls share GetCustomerUrl, which rejects whitespace ids even when the caller's own check let
 * them pass.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

public sealed class CustomerApiClient
{
    /// <summary>
    /// Request factory for all calls; null is rejected at construction.
    /// </summary>
    private readonly IPortosApiClient api;

    // Constructors

    internal CustomerApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    // Methods

    public Task<QueryResultDto<CustomerDto>> GetAllAsync(CancellationToken cancellationToken) => this.GetAllAsync(new CustomerQuery(), cancellationToken);

    /// <summary>
    /// A null query throws; the token-only overload sends a new default CustomerQuery.
    /// </summary>
    public Task<QueryResultDto<CustomerDto>> GetAllAsync(CustomerQuery query, CancellationToken cancellationToken)
    {
        if (query == null)
            throw new ArgumentNullException(nameof(query));


        var uri = ApiUrlHelper.GetResourcesUrl("api/v2/customers", query);

        return this.api
            .CreateGetRequest(uri)
            .SetAuthorize(true)
            .SendAsync<QueryResultDto<CustomerDto>>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<CustomerDto> GetAsync(string id, CancellationToken cancellationToken)
    {
        // Only null and "" are caught here, with ArgumentNullException; "  " reaches
        // GetCustomerUrl and throws ArgumentException.
        if (string.IsNullOrEmpty(id))
            throw new ArgumentNullException(nameof(id));


        var uri = GetCustomerUrl(id);

        return this.api
            .CreateGetRequest(uri)
            .SetAuthorize(true)
            .SendAsync<CustomerDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<CustomerDto> CreateAsync(CustomerDto customer, CancellationToken cancellationToken)
    {
        if (customer is null)
            throw new ArgumentNullException(nameof(customer));


        // POST to the collection route; the server's returned customer is the result.
        return this.api
            .CreatePostRequest("api/v2/customers", customer)
            .SetAuthorize(true)
            .SendAsync<CustomerDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<CustomerDto> UpdateAsync(string id, CustomerDto customer, CancellationToken cancellationToken)
    {
        // The id is checked before the customer, so a call with a blank id and a null customer
        // reports the id.
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        // Unlike GetAsync, update also rejects a null body before anything is sent.
        if (customer is null)
            throw new ArgumentNullException(nameof(customer));


        var uri = GetCustomerUrl(id);

        return this.api
            .CreatePutRequest(uri, customer)
            .SetAuthorize(true)
            .SendAsync<CustomerDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<CustomerDto> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));


        var uri = GetCustomerUrl(id);

        // DELETE expects a customer in the response body; the whitespace check above means
        // GetCustomerUrl's check always passes here.
        return this.api
            .CreateDeleteRequest(uri)
            .SetAuthorize(true)
            .SendAsync<CustomerDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    private static string GetCustomerUrl(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        // Fills the {id} placeholder of the item route.
        return ApiUrlHelper.GetResourceUrl("api/v2/customers/{id}", id);
    }
}
