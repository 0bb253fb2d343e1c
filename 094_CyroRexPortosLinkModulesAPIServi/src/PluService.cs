/*
 * Retrieves PLU records from the API as domain models. It can return a single record by code and
 * stock name, all records in a stock, all records, or every record matching a filter loaded page
 * by page. The paged variant relies on the loop in the base class and only supplies how one page
 * is fetched and converted.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.Portos.Link.Infrastructure.Models;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.ApiClient;
using CyroRex.NData.Extensions;

namespace CyroRex.Portos.Link.Modules.API.Services {
    internal class PluService : ServiceBase, IPluService {

        private readonly PluApiClient plus;


        public PluService(PortosClient apiClient) {
            if (apiClient == null) {
                throw new ArgumentNullException(nameof(apiClient));
            }

            this.plus = apiClient.Plus;
        }


        public async Task<Plu> GetByPluId(PluId pluId, CancellationToken cancellationToken) {
            var q = new PluQuery();
            q.Filter.Code.Equal(pluId.Code);
            q.Filter.StockName.Equal(pluId.StockName);

            var data = await this.plus.GetAll(q, cancellationToken).ConfigureAwait(true);
            // Exactly one match is required. No match and several matches each throw
            // InvalidOperationException with a message naming the code and the stock.
            if (data.Count == 0) {
                throw new InvalidOperationException($"Tovar s číslom {pluId.Code} nebol nájdený v sklade {pluId.StockName}.");
            }
            if (data.Count > 1) {
                throw new InvalidOperationException($"Bol nájdený viac ako jeden tovar s číslom {pluId.Code} v sklade {pluId.StockName}.");
            }

            return data.Items[0].ToModel();
        }


        public async Task<Plu[]> GetAll(string stockName, CancellationToken cancellationToken) {
            // An empty name is rejected the same way as null, with ArgumentNullException in both
            // cases.
            if (String.IsNullOrEmpty(stockName)) {
                throw new ArgumentNullException(nameof(stockName));
            }

            var q = new PluQuery();
            q.Filter.StockName.Equal(stockName);

            return (await this.plus.GetAll(q, cancellationToken)).Items.Select(i => i.ToModel()).ToArray();
        }


        public async Task<Plu[]> GetAll(CancellationToken cancellationToken) {
            return (await this.plus.GetAll(cancellationToken)).Items.Select(i => i.ToModel()).ToArray();
        }


        public Task<System.Collections.Generic.IReadOnlyList<Plu>> GetAllAsync(PluQueryFilter filter, int pageSize, IProgress<LoadProgressContext> progress, CancellationToken cancellationToken) {
            // Pages are sorted by Id. The server's TotalCount is carried into the QueryResult
            // because the base loop stops once the loaded count reaches it.
            return this.GetAllAsync<PluQuery, PluQueryFilter, Plu>(filter, "Id", pageSize, progress, async (q, ct) => {
                var r = await this.plus.GetAll(q, ct).ConfigureAwait(false);

                var items = r.Items.Select(i => i.ToModel()).ToArray();
                return new CyroRex.Data.Querying.QueryResult<Plu>(q, items, r.TotalCount);
            }, cancellationToken);
        }


    }
}
