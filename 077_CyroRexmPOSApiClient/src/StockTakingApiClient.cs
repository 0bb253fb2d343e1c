/*
 * Wraps stock-taking records at api/v1/stocktakings in asynchronous list, get, create, update and
 * delete calls. A list call converts a StockTakingQuery into the collection URL; id-based calls
 * build api/v1/stocktakings/{id} through GetStockTakingUrl; create posts to the collection path.
 * Each method takes a verb-specific request from the shared IPortosApiClient, applies
 * SetAuthorize, sends it with the caller's cancellation token and passes the task to
 * EnsureResponseDataAsync. Argument checks throw ArgumentNullException synchronously, so no
 * request is built on bad input.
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
    public sealed class StockTakingApiClient
    {
        readonly IPortosApiClient api;

        /// <summary>
        /// Only code in this assembly can construct the client; the api passed in is kept for the
        /// client's lifetime and used by every call.
        /// </summary>
        internal StockTakingApiClient(IPortosApiClient api)
        {
            this.api = api;
        }


        public Task<QueryResultDto<StockTakingDto>> GetAll(CancellationToken cancellationToken)
        {
            return GetAll(new StockTakingQuery(), cancellationToken);
        }

        public Task<QueryResultDto<StockTakingDto>> GetAll(StockTakingQuery query, CancellationToken cancellationToken)
        {
            var url = ApiUrlHelper.GetResourcesUrl("api/v1/stocktakings", query);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<StockTakingDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<StockTakingDto> Get(string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            var url = GetStockTakingUrl(id);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<StockTakingDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<StockTakingDto> Create(StockTakingDto stockTaking, CancellationToken cancellationToken)
        {
            if (stockTaking is null) { throw new ArgumentNullException(nameof(stockTaking)); }

            return api.CreatePostRequest("api/v1/stocktakings", stockTaking)
                .SetAuthorize()
                .SendAsync<StockTakingDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<StockTakingDto> Update(string id, StockTakingDto stockTaking, CancellationToken cancellationToken)
        {
            // The id names the record to replace and the body carries its new content; both are
            // required and are checked in that order.
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }
            if (stockTaking is null) { throw new ArgumentNullException(nameof(stockTaking)); }

            var url = GetStockTakingUrl(id);
            return api.CreatePutRequest(url, stockTaking)
                .SetAuthorize()
                .SendAsync<StockTakingDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }
        public Task<StockTakingDto> Delete(string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            var url = GetStockTakingUrl(id);
            // Delete still reads a StockTakingDto from the response rather than returning a plain
            // Task.
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<StockTakingDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }


        static string GetStockTakingUrl(string id)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            return ApiUrlHelper.GetResourceUrl("api/v1/stocktakings/{id}", id);
        }
    }
}
