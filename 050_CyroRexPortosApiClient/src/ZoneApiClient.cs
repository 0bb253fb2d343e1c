/*
 * Wraps the zone endpoints of the v2 API, with zones addressed by name in the route. Each method
 * validates its input, builds a URL from the collection or item template, and sends an authorized
 * request through the shared IPortosApiClient. Every call requires a response body, and argument
 * errors are thrown synchronously before a Task is returned.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

public sealed class ZoneApiClient
{
    private const string apiZonesUrl = "api/v2/zones";
    private const string apiZoneUrl = "api/v2/zones/{id}";

    private readonly IPortosApiClient api;

    internal ZoneApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    /// <summary>
    /// Lists zones with a default ZoneQuery.
    /// </summary>
    public Task<QueryResultDto<ZoneDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new ZoneQuery(), cancellationToken);
    }

    /// <summary>
    /// The query object is passed to ApiUrlHelper, which builds the collection URL with its
    /// parameters.
    /// </summary>
    public Task<QueryResultDto<ZoneDto>> GetAllAsync(ZoneQuery query, CancellationToken cancellationToken)
    {
        string url = ApiUrlHelper.GetResourcesUrl(apiZonesUrl, query);

        return api.CreateGetRequest(url)
            .SetAuthorize()
            .SendAsync<QueryResultDto<ZoneDto>>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// An empty or whitespace zone name throws an ArgumentException through GetZoneUrl.
    /// </summary>
    public Task<ZoneDto> GetAsync(string zoneName, CancellationToken cancellationToken)
    {
        string url = GetZoneUrl(zoneName);

        return api.CreateGetRequest(url)
            .SetAuthorize()
            .SendAsync<ZoneDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Creates the zone with a POST to the collection route, and the returned zone must be present.
    /// </summary>
    public Task<ZoneDto> CreateAsync(ZoneDto zone, CancellationToken cancellationToken)
    {
        if (zone is null)
        {
            throw new ArgumentNullException(nameof(zone));
        }

        return api.CreatePostRequest(apiZonesUrl, zone)
            .SetAuthorize()
            .SendAsync<ZoneDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// The null check on the body runs before the name check in GetZoneUrl, so a null zone is
    /// reported first.
    /// </summary>
    public Task<ZoneDto> UpdateAsync(string zoneName, ZoneDto zone, CancellationToken cancellationToken)
    {
        if (zone is null)
        {
            throw new ArgumentNullException(nameof(zone));
        }

        string url = GetZoneUrl(zoneName);

        return api.CreatePutRequest(url, zone)
            .SetAuthorize()
            .SendAsync<ZoneDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Sends a DELETE to the item route and returns the zone from the response.
    /// </summary>
    public Task<ZoneDto> DeleteAsync(string zoneName, CancellationToken cancellationToken)
    {
        string url = GetZoneUrl(zoneName);

        return api.CreateDeleteRequest(url)
            .SetAuthorize()
            .SendAsync<ZoneDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Rejects blank names so that the route never resolves to the collection path, then puts the
    /// name into the {id} placeholder.
    /// </summary>
    private static string GetZoneUrl(string zoneName)
    {
        if (string.IsNullOrWhiteSpace(zoneName))
        {
            throw new ArgumentException($"'{nameof(zoneName)}' cannot be null or whitespace", nameof(zoneName));
        }

        return ApiUrlHelper.GetResourceUrl(apiZoneUrl, zoneName);
    }
}
