/*
 * Reads and changes stock records at api/v1/stocks, identifying a single stock by its name rather
 * than by a separate id. List calls turn a StockQuery into the collection URL, while single-record
 * calls put the name into the {id} slot of the item template through GetStockUrl. Every method
 * asks the shared IPortosApiClient for a GET, POST, PUT or DELETE request, chains SetAuthorize,
 * SendAsync and EnsureResponseDataAsync, and returns the task without awaiting it. Validation
 * failures throw immediately rather than through the task.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.ApiClient.Helpers;

namespace CyroRex.mPOS.ApiClient
{
    public sealed class StockApiClient
    {
        readonly IPortosApiClient api;

        internal StockApiClient(IPortosApiClient api)
        {
            this.api = api;
        }


        public Task<QueryResultDto<StockDto>> GetAll(CancellationToken cancellationToken)
        {
            // Passing a new StockQuery means the list uses whatever defaults that type carries.
            return GetAll(new StockQuery(), cancellationToken);
        }

        public Task<QueryResultDto<StockDto>> GetAll(StockQuery query, CancellationToken cancellationToken)
        {
            var url = ApiUrlHelper.GetResourcesUrl("api/v1/stocks", query);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<StockDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<StockDto> Get(string stockName, CancellationToken cancellationToken)
        {
            // Null and empty names both fail here, but a whitespace-only name passes
            // string.IsNullOrEmpty and reaches the URL.
            if (string.IsNullOrEmpty(stockName)) { throw new ArgumentNullException(nameof(stockName)); }

            var url = GetStockUrl(stockName);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<StockDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<StockDto> Create(StockDto stock, CancellationToken cancellationToken)
        {
            if (stock is null) { throw new ArgumentNullException(nameof(stock)); }

            return api.CreatePostRequest("api/v1/stocks", stock)
                .SetAuthorize()
                .SendAsync<StockDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<StockDto> Update(string stockName, StockDto stock, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(stockName)) { throw new ArgumentNullException(nameof(stockName)); }
            if (stock is null) { throw new ArgumentNullException(nameof(stock)); }

            var url = GetStockUrl(stockName);
            return api.CreatePutRequest(url, stock)
                .SetAuthorize()
                .SendAsync<StockDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }
        public Task<StockDto> Delete(string stockName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(stockName)) { throw new ArgumentNullException(nameof(stockName)); }

            var url = GetStockUrl(stockName);
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<StockDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }


        static string GetStockUrl(string stockName)
        {
            if (string.IsNullOrEmpty(stockName)) { throw new ArgumentNullException(nameof(stockName)); }

            // The template keeps {id} as its placeholder, but here it is filled with the stock
            // name, so item calls address stocks by name.
            return ApiUrlHelper.GetResourceUrl("api/v1/stocks/{id}", stockName);
        }
    }
}
