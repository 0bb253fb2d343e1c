/*
 * Reads stock takings from the Portos API through the client's StockTakings endpoint and converts
 * every returned item with ToModel. GetAll sends one caller-built query and returns the items of
 * that single response. GetAllAsync instead hands a filter, the "Id" sort key, the page size, the
 * progress reporter and a per-page fetch delegate to the inherited GetAllAsync helper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.ApiClient;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.Portos.Link.Infrastructure.Services.API;

namespace CyroRex.Portos.Link.Modules.API.Services
{
    internal class StockTakingService : ServiceBase, IStockTakingService
    {
        /// <summary>
        /// Taken once from the client in the constructor and shared by both query methods.
        /// </summary>
        private readonly StockTakingApiClient stockTakings;

        public StockTakingService(PortosClient apiClient)
        {
            // Checked first so that a missing client fails here, before its StockTakings member is
            // read.
            if (apiClient == null)
                throw new ArgumentNullException(nameof(apiClient));

            this.stockTakings = apiClient.StockTakings;
        }

        public async Task<StockTaking[]> GetAll(StockTakingQuery query, CancellationToken cancellationToken)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            // Only one request is made, so the array holds just the items of that response, in the
            // order the response lists them.
            return (await this.stockTakings.GetAll(query, cancellationToken).ConfigureAwait(false)).Items.Select(i => i.ToModel()).ToArray();
        }

        public Task<IReadOnlyList<StockTaking>> GetAllAsync(StockTakingQueryFilter filter, int pageSize, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken)
        {
            return this.GetAllAsync<StockTakingQuery, StockTakingQueryFilter, StockTaking>(
                filter,
                "Id",
                pageSize,
                progress,
                async (q, ct) =>
                {
                    // q is the page query built by the helper for each call, and its result is
                    // wrapped with the mapped items and the response's TotalCount.
                    var r = await this.stockTakings.GetAll(q, cancellationToken).ConfigureAwait(false);
                    var items = r.Items.Select(i => i.ToModel()).ToArray();
                    return new CyroRex.Data.Querying.QueryResult<StockTaking>(q, items, r.TotalCount);
                },
                cancellationToken);
        }
    }
}
