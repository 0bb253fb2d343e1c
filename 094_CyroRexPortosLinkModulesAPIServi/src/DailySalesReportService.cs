/*
 * Reads daily sales reports from the API and returns them as domain models. It can list all
 * reports or the closed reports for one fiscal. It also combines two clients: it fetches the
 * active fiscals and then, for each fiscal, asks the report client for that fiscal's newest open
 * report.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.Data.Querying;
using CyroRex.NData.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.ApiClient;


namespace CyroRex.Portos.Link.Modules.API.Services {
    internal class DailySalesReportService : IDailySalesReportService {

        private readonly FiscalApiClient fiscals;
        private readonly DailySalesReportApiClient dailySalesReports;


        public DailySalesReportService(PortosClient apiClient) {
            if (apiClient == null) {
                throw new ArgumentNullException(nameof(apiClient));
            }

            this.fiscals = apiClient.Fiscals;
            this.dailySalesReports = apiClient.DailySalesReports;
        }


        public async Task<DailySalesReport[]> GetAll(CancellationToken cancellationToken) {
            return (await this.dailySalesReports.GetAll(cancellationToken)).Items.Select(i => i.ToModel()).ToArray();
        }


        /// <summary>
        /// The filters combine: the fiscal name must match, the report must be closed, and its
        /// close date must be on or after dsrsFrom.
        /// </summary>
        public async Task<DailySalesReport[]> GetAll(DateTime? dsrsFrom, string fiscalName, CancellationToken cancellationToken) {
            var q = new DailySalesReportQuery();
            q.Filter.FiscalName.Equal(fiscalName);
            q.Filter.IsClosed.Value = true;
            q.Filter.CloseDate.GreaterThanOrEqual(dsrsFrom);

            return (await this.dailySalesReports.GetAll(q, cancellationToken)).Items.Select(i => i.ToModel()).ToArray();
        }


        public async Task<DailySalesReport[]> GetCurrentForActiveFiscals(CancellationToken cancellationToken) {
            var query = new FiscalQuery();
            query.Filter.IsActive.Equal(true);

            var fiscals = (await this.fiscals.GetAll(query, cancellationToken)).Items;
            var result = new System.Collections.Generic.List<DailySalesReport>();

            // One report request is sent per fiscal, one after another. The call therefore makes
            // one round trip for the fiscal list plus one per active fiscal.
            foreach (var fiscal in fiscals) {
                var fiscalName = fiscal.Name;

                var q = new DailySalesReportQuery();
                q.Filter.IsClosed.Value = false;
                q.Filter.FiscalName.Equal(fiscalName);
                // Open reports are sorted by OpenDate descending and only the first item is kept,
                // which gives the most recently opened one. Fiscals without an open report add
                // nothing, so the result may be shorter than the fiscal list; it keeps the fiscal
                // list's order.
                q.Sort.SortDescending<DailySalesReport>("OpenDate");
                q.Pagination = Pagination.TakeFirst;
                var dailySalesReport = (await this.dailySalesReports.GetAll(q, cancellationToken)).Items.FirstOrDefault();
                if (dailySalesReport != null) {
                    result.Add(dailySalesReport.ToModel());
                }               
            }

            return result.ToArray();
        }


    }
}
