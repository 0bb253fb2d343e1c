/*
 * Fetches stocks from the API for a query supplied by the caller. The query must not be null, and
 * each returned item is converted to a stock model.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.ApiClient;


namespace CyroRex.Portos.Link.Modules.API.Services {
    internal class StockService : IStockService {

        private readonly StockApiClient stocks;


        public StockService(PortosClient apiClient) {
            if (apiClient == null) {
                throw new ArgumentNullException(nameof(apiClient));
            }

            this.stocks = apiClient.Stocks;
        }


        public async Task<Stock[]> GetAll(StockQuery query, CancellationToken cancellationToken) {
            if (query == null) {
                throw new ArgumentNullException(nameof(query));
            }

            // The result is a new array in the order the server returned the items. Because of
            // ConfigureAwait(false), the mapping may run off the caller's context.
            return (await this.stocks.GetAll(query, cancellationToken).ConfigureAwait(false)).Items.Select(i => i.ToModel()).ToArray();
        }


    }
}
