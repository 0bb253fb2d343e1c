/*
 * Gives access to fiscal devices through the API. It lists the devices filtered as active,
 * converted to models, and forwards a non-fiscal print request for a named fiscal.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.NData.Extensions;
using CyroRex.mPOS.ApiClient;


namespace CyroRex.Portos.Link.Modules.API.Services {
    internal class FiscalService : IFiscalService {

        private readonly FiscalApiClient fiscals;


        public FiscalService(PortosClient apiClient) {
            if (apiClient == null) {
                throw new ArgumentNullException(nameof(apiClient));
            }

            this.fiscals = apiClient.Fiscals;
        }


        public async Task<Fiscal[]> GetAllActive(CancellationToken cancellationToken) {
            var query = new FiscalQuery();
            query.Filter.IsActive.Equal(true);

            return (await this.fiscals.GetAll(query, cancellationToken)).Items.Select(i => i.ToModel()).ToArray();
        }


        /// <summary>
        /// The client's task is returned as is, without awaiting, so any failure surfaces when the
        /// caller awaits it. No argument is checked here.
        /// </summary>
        public Task PrintNonfiscalRecord(string fiscalName, NonfiscalRecordContext nonfiscalRecord, CancellationToken cancellationToken) {
            return this.fiscals.PrintNonfiscalRecord(fiscalName, nonfiscalRecord, cancellationToken);
        }


    }
}
