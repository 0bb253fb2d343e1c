/*
 * Wraps the VAT endpoints of the v2 API, where each VAT entry is addressed by a byte category
 * instead of a string id. Methods build a URL, send an authorized request through the shared
 * IPortosApiClient, and require response data. Because a byte always formats to one to three
 * digits, the route segment can never be blank, so no id check is needed here.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

public sealed class VatApiClient
{
    private const string apiVatsUrl = "api/v2/vats";
    private const string apiVatUrl = "api/v2/vats/{id}";

    private readonly IPortosApiClient api;

    internal VatApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    /// <summary>
    /// Lists VAT entries with a default VatQuery.
    /// </summary>
    public Task<QueryResultDto<VatDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new VatQuery(), cancellationToken);
    }

    /// <summary>
    /// The query object is converted to URL parameters by ApiUrlHelper before the GET is sent.
    /// </summary>
    public Task<QueryResultDto<VatDto>> GetAllAsync(VatQuery query, CancellationToken cancellationToken)
    {
        string url = ApiUrlHelper.GetResourcesUrl(apiVatsUrl, query);

        return api.CreateGetRequest(url)
            .SetAuthorize()
            .SendAsync<QueryResultDto<VatDto>>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// For example, category 5 becomes the route segment "5", which fills {id} in api/v2/vats/{id}.
    /// </summary>
    public Task<VatDto> GetAsync(byte category, CancellationToken cancellationToken)
    {
        string url = GetVatUrl(category);

        return api.CreateGetRequest(url)
            .SetAuthorize()
            .SendAsync<VatDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Only a null DTO is rejected locally, and any other field checks are left to the server.
    /// </summary>
    public Task<VatDto> CreateAsync(VatDto vat, CancellationToken cancellationToken)
    {
        if (vat is null)
        {
            throw new ArgumentNullException(nameof(vat));
        }

        return api.CreatePostRequest(apiVatsUrl, vat)
            .SetAuthorize()
            .SendAsync<VatDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// The category in the URL and the one inside the DTO are not compared by this method.
    /// </summary>
    public Task<VatDto> UpdateAsync(byte category, VatDto vat, CancellationToken cancellationToken)
    {
        if (vat is null)
        {
            throw new ArgumentNullException(nameof(vat));
        }

        string url = GetVatUrl(category);

        return api.CreatePutRequest(url, vat)
            .SetAuthorize()
            .SendAsync<VatDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// The deleted entry's data must come back in the response body.
    /// </summary>
    public Task<VatDto> DeleteAsync(byte category, CancellationToken cancellationToken)
    {
        string url = GetVatUrl(category);

        return api.CreateDeleteRequest(url)
            .SetAuthorize()
            .SendAsync<VatDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// ToString on a byte gives its decimal digits, from 0 to 255.
    /// </summary>
    private static string GetVatUrl(byte category)
    {
        return ApiUrlHelper.GetResourceUrl(apiVatUrl, category.ToString());
    }
}
