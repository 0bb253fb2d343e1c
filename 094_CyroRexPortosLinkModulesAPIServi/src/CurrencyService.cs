/*
 * Looks up the label of the currency the server marks as domestic. It queries currencies filtered
 * to domestic ones and requires a single match.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.ApiClient;
using CyroRex.NData.Extensions;

namespace CyroRex.Portos.Link.Modules.API.Services {
    internal class CurrencyService : ICurrencyService {

        private readonly CurrencyApiClient currencyApi;


        public CurrencyService(PortosClient apiClient) {
            if (apiClient == null) {
                throw new ArgumentNullException(nameof(apiClient));
            }

            this.currencyApi = apiClient.Currencies;
        }


        public async Task<string> GetDomesticCurrencyLabel(CancellationToken cancellationToken) {
            var query = new CurrencyQuery();
            query.Filter.IsDomestic.Equal(true);

            var result = (await this.currencyApi.GetAll(query, cancellationToken));
            // Zero or several domestic currencies are both treated as an error here. The caller
            // gets an InvalidOperationException rather than an arbitrary pick.
            if (result.Items.Count != 1) {
                throw new InvalidOperationException("Cannot determine currency marked as domestic.");
            }

            return result.Items[0].Label;
        }


    }
}
