/*
 * Maps stock operations onto the Portos HTTP API at api/v2/stocks as typed async calls. Every
 * method builds its URL, gets a request of the needed verb from the injected IPortosApiClient,
 * marks it for authorization, sends it with the given token and passes the task to
 * EnsureResponseDataAsync. Stocks are addressed by name, and GetStockUrl checks that name the same
 * way for get, update and delete. No state is kept besides the api reference.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.ApiClient;

public sealed class StockApiClient
{
    private readonly IPortosApiClient api;

    internal StockApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    public Task<QueryResultDto<StockDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new StockQuery(), cancellationToken);
    }

    /// <summary>
    /// The query object goes straight to ApiUrlHelper.GetResourcesUrl, which turns it into the list
    /// URL under api/v2/stocks.
    /// </summary>
    public Task<QueryResultDto<StockDto>> GetAllAsync(StockQuery query, CancellationToken cancellationToken)
    {
        var url = ApiUrlHelper.GetResourcesUrl("api/v2/stocks", query);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<QueryResultDto<StockDto>>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<StockDto> GetAsync(string stockName, CancellationToken cancellationToken)
    {
        var url = GetStockUrl(stockName);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<StockDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<StockDto> CreateAsync(StockDto stock, CancellationToken cancellationToken)
    {
        if (stock == null)
            throw new ArgumentNullException(nameof(stock));

        return api.CreatePostRequest("api/v2/stocks", stock)
                  .SetAuthorize()
                  .SendAsync<StockDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<StockDto> UpdateAsync(string stockName, StockDto stock, CancellationToken cancellationToken)
    {
        if (stock == null)
            throw new ArgumentNullException(nameof(stock));

        var url = GetStockUrl(stockName);

        return api.CreatePutRequest(url, stock)
                  .SetAuthorize()
                  .SendAsync<StockDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// The DELETE response is read as a StockDto, like the other single-item calls.
    /// </summary>
    public Task<StockDto> DeleteAsync(string stockName, CancellationToken cancellationToken)
    {
        var url = GetStockUrl(stockName);

        return api.CreateDeleteRequest(url)
                  .SetAuthorize()
                  .SendAsync<StockDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// A name that is null, empty or only whitespace throws ArgumentException synchronously; any
    /// other name, such as "Main", goes to the helper to fill the {id} slot of the template.
    /// </summary>
    private static string GetStockUrl(string stockName)
    {
        if (string.IsNullOrWhiteSpace(stockName))
            throw new ArgumentException($"'{nameof(stockName)}' cannot be null or whitespace", nameof(stockName));

        return ApiUrlHelper.GetResourceUrl("api/v2/stocks/{id}", stockName);
    }
}
