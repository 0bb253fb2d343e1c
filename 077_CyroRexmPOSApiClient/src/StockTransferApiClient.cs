/*
 * Provides typed access to stock transfers at api/v1/stocktransfers: listing them with a
 * StockTransferQuery, and fetching, creating, replacing and deleting single transfers. All URLs
 * come from ApiUrlHelper, built from the query for the collection or from the {id} template
 * through GetStockTransferUrl. Each method asks the shared IPortosApiClient for a request of the
 * right verb, then chains SetAuthorize, SendAsync with the caller's token and
 * EnsureResponseDataAsync. The class keeps no state besides the readonly api reference, so its
 * calls don't depend on each other or on call order.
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
    public sealed class StockTransferApiClient
    {
        readonly IPortosApiClient api;

        internal StockTransferApiClient(IPortosApiClient api)
        {
            this.api = api;
        }


        public Task<QueryResultDto<StockTransferDto>> GetAll(CancellationToken cancellationToken)
        {
            // Convenience overload that builds the default StockTransferQuery and shares the
            // single code path below.
            return GetAll(new StockTransferQuery(), cancellationToken);
        }

        public Task<QueryResultDto<StockTransferDto>> GetAll(StockTransferQuery query, CancellationToken cancellationToken)
        {
            var url = ApiUrlHelper.GetResourcesUrl("api/v1/stocktransfers", query);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<StockTransferDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<StockTransferDto> Get(string id, CancellationToken cancellationToken)
        {
            // Checked here and again in GetStockTransferUrl; this earlier check reports the
            // failure before any URL work starts.
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            var url = GetStockTransferUrl(id);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<StockTransferDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<StockTransferDto> Create(StockTransferDto stockTransfer, CancellationToken cancellationToken)
        {
            if (stockTransfer is null) { throw new ArgumentNullException(nameof(stockTransfer)); }

            // The transfer object is the POST body and the collection URL is fixed, so nothing
            // about the transfer shapes the address.
            return api.CreatePostRequest("api/v1/stocktransfers", stockTransfer)
                .SetAuthorize()
                .SendAsync<StockTransferDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<StockTransferDto> Update(string id, StockTransferDto stockTransfer, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }
            if (stockTransfer is null) { throw new ArgumentNullException(nameof(stockTransfer)); }

            var url = GetStockTransferUrl(id);
            return api.CreatePutRequest(url, stockTransfer)
                .SetAuthorize()
                .SendAsync<StockTransferDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }
        public Task<StockTransferDto> Delete(string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            var url = GetStockTransferUrl(id);
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<StockTransferDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }


        static string GetStockTransferUrl(string id)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            return ApiUrlHelper.GetResourceUrl("api/v1/stocktransfers/{id}", id);
        }
    }
}
