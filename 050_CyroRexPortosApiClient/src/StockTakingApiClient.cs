/*
 * Turns stock-taking operations into authorized requests against api/v2/stocktakings on the Portos
 * HTTP API. Each method builds a relative URL, obtains a request of the matching verb from the
 * injected IPortosApiClient, marks it for authorization and sends it with the caller's
 * cancellation token. It returns the task produced by EnsureResponseDataAsync. Single records are
 * addressed by a string id that GetStockTakingUrl checks, and the create and update calls refuse a
 * null body first.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.ApiClient;

public sealed class StockTakingApiClient
{
    private readonly IPortosApiClient api;

    /// <summary>
    /// Internal, so instances come only from code inside this assembly. A null api throws
    /// ArgumentNullException here instead of failing on first use.
    /// </summary>
    internal StockTakingApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    public Task<QueryResultDto<StockTakingDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new StockTakingQuery(), cancellationToken);
    }

    public Task<QueryResultDto<StockTakingDto>> GetAllAsync(StockTakingQuery query, CancellationToken cancellationToken)
    {
        var url = ApiUrlHelper.GetResourcesUrl("api/v2/stocktakings", query);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<QueryResultDto<StockTakingDto>>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<StockTakingDto> GetAsync(string id, CancellationToken cancellationToken)
    {
        var url = GetStockTakingUrl(id);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<StockTakingDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// POSTs to the collection path itself, so no id is needed, and the reply is typed as
    /// StockTakingDto.
    /// </summary>
    public Task<StockTakingDto> CreateAsync(StockTakingDto stockTaking, CancellationToken cancellationToken)
    {
        if (stockTaking == null)
            throw new ArgumentNullException(nameof(stockTaking));

        return api.CreatePostRequest("api/v2/stocktakings", stockTaking)
                  .SetAuthorize()
                  .SendAsync<StockTakingDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<StockTakingDto> UpdateAsync(string id, StockTakingDto stockTaking, CancellationToken cancellationToken)
    {
        if (stockTaking == null)
            throw new ArgumentNullException(nameof(stockTaking));

        var url = GetStockTakingUrl(id);

        return api.CreatePutRequest(url, stockTaking)
                  .SetAuthorize()
                  .SendAsync<StockTakingDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<StockTakingDto> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        var url = GetStockTakingUrl(id);

        return api.CreateDeleteRequest(url)
                  .SetAuthorize()
                  .SendAsync<StockTakingDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// A null, empty or whitespace-only id throws ArgumentException before any request object
    /// exists; a valid id fills the {id} slot of the template.
    /// </summary>
    private static string GetStockTakingUrl(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        return ApiUrlHelper.GetResourceUrl("api/v2/stocktakings/{id}", id);
    }
}
