/*
 * Sends stock transfer operations to the Portos HTTP API under api/v2/stocktransfers as typed
 * async calls. Every method builds its URL, takes a request of the right verb from the injected
 * IPortosApiClient, marks it for authorization and sends it with the caller's token. It passes the
 * task to EnsureResponseDataAsync, whose result is what the caller awaits. Transfers are addressed
 * by string id through GetStockTransferUrl, and calls that carry a body check their DTO for null
 * first.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.ApiClient;

public sealed class StockTransferApiClient
{
    private readonly IPortosApiClient api;

    internal StockTransferApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    /// <summary>
    /// Lists with a new default StockTransferQuery, so the URL holds only what that object's
    /// defaults add.
    /// </summary>
    public Task<QueryResultDto<StockTransferDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new StockTransferQuery(), cancellationToken);
    }

    public Task<QueryResultDto<StockTransferDto>> GetAllAsync(StockTransferQuery query, CancellationToken cancellationToken)
    {
        var url = ApiUrlHelper.GetResourcesUrl("api/v2/stocktransfers", query);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<QueryResultDto<StockTransferDto>>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<StockTransferDto> GetAsync(string id, CancellationToken cancellationToken)
    {
        var url = GetStockTransferUrl(id);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<StockTransferDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<StockTransferDto> CreateAsync(StockTransferDto stockTransfer, CancellationToken cancellationToken)
    {
        if (stockTransfer == null)
            throw new ArgumentNullException(nameof(stockTransfer));

        return api.CreatePostRequest("api/v2/stocktransfers", stockTransfer)
                  .SetAuthorize()
                  .SendAsync<StockTransferDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// The null check on the body runs before the id check in GetStockTransferUrl, so when both are
    /// bad the caller sees the ArgumentNullException for stockTransfer.
    /// </summary>
    public Task<StockTransferDto> UpdateAsync(string id, StockTransferDto stockTransfer, CancellationToken cancellationToken)
    {
        if (stockTransfer == null)
            throw new ArgumentNullException(nameof(stockTransfer));

        var url = GetStockTransferUrl(id);

        return api.CreatePutRequest(url, stockTransfer)
                  .SetAuthorize()
                  .SendAsync<StockTransferDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<StockTransferDto> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        var url = GetStockTransferUrl(id);

        return api.CreateDeleteRequest(url)
                  .SetAuthorize()
                  .SendAsync<StockTransferDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Blank ids such as "" or "  " throw ArgumentException; other ids fill the {id} slot through
    /// ApiUrlHelper.GetResourceUrl.
    /// </summary>
    private static string GetStockTransferUrl(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        return ApiUrlHelper.GetResourceUrl("api/v2/stocktransfers/{id}", id);
    }
}
