/*
 * Exposes company list, get, create, update and delete calls over the companies routes. Each call
 * checks its arguments, builds a relative URL with ApiUrlHelper, and sends an authorized request
 * through the shared IPortosApiClient. The typed response data is unwrapped and returned, or an
 * exception is thrown. Id-based calls share GetCompanyUrl, which adds a second, stricter id check.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

public sealed class CompanyApiClient
{
    /// <summary>
    /// Request factory for all calls; the constructor rejects null.
    /// </summary>
    private readonly IPortosApiClient api;

    // Constructors

    internal CompanyApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    // Methods

    public Task<QueryResultDto<CompanyDto>> GetAllAsync(CancellationToken cancellationToken) => GetAllAsync(new CompanyQuery(), cancellationToken);

    /// <summary>
    /// The token-only overload sends a new default CompanyQuery; this overload rejects a null query
    /// before the query values are turned into the URL.
    /// </summary>
    public Task<QueryResultDto<CompanyDto>> GetAllAsync(CompanyQuery query, CancellationToken cancellationToken)
    {
        if (query == null)
            throw new ArgumentNullException(nameof(query));


        var uri = ApiUrlHelper.GetResourcesUrl("api/v2/companies", query);

        return this.api
            .CreateGetRequest(uri)
            .SetAuthorize(true)
            .SendAsync<QueryResultDto<CompanyDto>>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<CompanyDto> GetAsync(string id, CancellationToken cancellationToken)
    {
        // Two-stage check: "" throws ArgumentNullException here, while "  " passes and then throws
        // ArgumentException inside GetCompanyUrl.
        if (string.IsNullOrEmpty(id))
            throw new ArgumentNullException(nameof(id));


        var uri = GetCompanyUrl(id);

        return this.api
            .CreateGetRequest(uri)
            .SetAuthorize(true)
            .SendAsync<CompanyDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<CompanyDto> CreateAsync(CompanyDto company, CancellationToken cancellationToken)
    {
        if (company is null)
            throw new ArgumentNullException(nameof(company));


        // POST to the collection route; the server's returned company is the result.
        return this.api
            .CreatePostRequest("api/v2/companies", company)
            .SetAuthorize(true)
            .SendAsync<CompanyDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<CompanyDto> UpdateAsync(string id, CompanyDto company, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(id))
            throw new ArgumentNullException(nameof(id));


        var uri = GetCompanyUrl(id);

        // PUT to the item URL; only the id is checked, and the company is passed as given.
        return this.api
            .CreatePutRequest(uri, company)
            .SetAuthorize(true)
            .SendAsync<CompanyDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<CompanyDto> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(id))
            throw new ArgumentNullException(nameof(id));


        var uri = GetCompanyUrl(id);

        // DELETE also expects a company in the response body.
        return this.api
            .CreateDeleteRequest(uri)
            .SetAuthorize(true)
            .SendAsync<CompanyDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    private static string GetCompanyUrl(string id)
    {
        // A whitespace-only id is rejected here; the public methods only exclude null and "".
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        // Fills the {id} placeholder of the item route.
        return ApiUrlHelper.GetResourceUrl("api/v2/companies/{id}", id);
    }
}
