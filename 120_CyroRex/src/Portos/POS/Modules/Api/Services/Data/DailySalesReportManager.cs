/*
 * Reads daily sales reports from the Portos API and requests new ones for a named fiscal,
 * converting each DTO to a model. Query and lookup calls hand a private delegate to the
 * ManagerBase helpers, and only that delegate talks to the API client. The current-open and
 * last-closed lookups build a filtered, sorted, single-page query and reuse the query path.
 * Requesting a report raises a data-change notification with a cloned copy, marked Created or
 * Updated from its version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData.Extensions;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Events;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using CyroRex.Portos.POS.Modules.Api.Services.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;

using Prism.Events;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data {
    internal class DailySalesReportManager : ManagerBase<DailySalesReport>, IDailySalesReportManager {
        private readonly IPortosClient portosClient;

        public DailySalesReportManager(IPortosClient portosClient, IAuthManager authManager, IResourceNotificationClient notificationClient,
            IEventAggregator eventAggregator, ILoggerFactory loggerFactory)
            : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory) {
            this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
        }

        private static NotificationDataStoreOptions CreateNotificationDataStoreOptions() {
            // The resource name "dailySalesReports" configures the notification data store that
            // the base class is built with.
            return new NotificationDataStoreOptions("dailySalesReports");
        }

        public async Task<IQueryResult<DailySalesReport>> GetAllAsync(DailySalesReportQuery query, CancellationToken cancellationToken) {
            // The base-class helper receives GetAllAsyncDelegate as the function that actually
            // fetches a page from the server.
            return await GetAllAsync(query, GetAllAsyncDelegate, cancellationToken).ConfigureAwait(false);
        }

        private async Task<QueryResult<DailySalesReport>> GetAllAsyncDelegate(DailySalesReportQuery query, CancellationToken cancellationToken) {
            QueryResultDto<DailySalesReportDto> queryResultDto = await portosClient.GetDailySalesReportsApi()
                .GetAllAsync(query, cancellationToken)
                .ConfigureAwait(false);

            // Each item DTO is mapped through ToModel, and the original query and the server's
            // total count are kept in the result.
            return queryResultDto.ToQueryResult(query, i => i.ToModel());
        }

        public async Task<IReadOnlyList<DailySalesReport>> GetAllAsync(CancellationToken cancellationToken) {
            // A fresh query with its default filter, sort and pagination is used, and only Items
            // is returned, so the total count is dropped.
            return (await GetAllAsync(new DailySalesReportQuery(), cancellationToken).ConfigureAwait(false)).Items;
        }

        public Task<DailySalesReport> GetAsync(string id, CancellationToken cancellationToken) {
            return GetByIdAsync(id, GetAsyncDelegate, cancellationToken);
        }

        private async Task<DailySalesReport> GetAsyncDelegate(string key, CancellationToken cancellationToken) {
            // A null, empty or whitespace key is rejected before any request is sent.
            if(string.IsNullOrWhiteSpace(key)) {
                throw new ArgumentException($"'{nameof(key)}' cannot be null or whitespace", nameof(key));
            }

            DailySalesReportDto dailySalesReportDto = await portosClient.GetDailySalesReportsApi().GetAsync(key, cancellationToken).ConfigureAwait(false);
            return dailySalesReportDto.ToModel();
        }

        public async Task<DailySalesReport?> GetCurrentDailySalesReportOrDefaultAsync(string fiscalName, CancellationToken cancellationToken) {
            var query = new DailySalesReportQuery();
            // This asks for open reports of this fiscal, newest OpenDate first, limited by
            // Pagination.TakeFirst. FirstOrDefault then yields the most recently opened report, or
            // null when the fiscal has no open report.
            query.Filter.FiscalName.Equal(fiscalName);
            query.Filter.IsClosed.Value = false;
            query.Sort.Add(new SortOption(typeof(DailySalesReport), nameof(DailySalesReport.OpenDate), SortOrder.Descending));
            query.Pagination = Pagination.TakeFirst;

            IEnumerable<DailySalesReport> dailySalesReports = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
            return dailySalesReports.FirstOrDefault();
        }

        public async Task<DailySalesReport?> GetLastClosedDailySalesReportOrDefaultAsync(string fiscalName, CancellationToken cancellationToken) {
            var query = new DailySalesReportQuery();
            query.Filter.FiscalName.Equal(fiscalName);
            // The query matches the current-report lookup except that IsClosed is true. The result
            // is the closed report with the latest OpenDate, or null if none exists.
            query.Filter.IsClosed.Value = true;
            query.Sort.Add(new SortOption(typeof(DailySalesReport), nameof(DailySalesReport.OpenDate), SortOrder.Descending));
            query.Pagination = Pagination.TakeFirst;

            IEnumerable<DailySalesReport> dailySalesReports = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);
            return dailySalesReports.FirstOrDefault();
        }

        public async Task<DailySalesReport> PerformDailySalesReportAsync(string fiscalName, CancellationToken cancellationToken) {
            if(string.IsNullOrWhiteSpace(fiscalName)) {
                throw new ArgumentException($"'{nameof(fiscalName)}' cannot be null or whitespace", nameof(fiscalName));
            }

            // The report is requested through the fiscals API, not the daily sales reports API,
            // and the returned DTO is mapped to a model.
            DailySalesReportDto dailySalesReportDto = await portosClient.GetFiscalsApi().DoDailySalesReportAsync(fiscalName, cancellationToken).ConfigureAwait(false);
            var dailySalesReport = dailySalesReportDto.ToModel();

            // A version of 1 is read as a freshly created report. For example, version 1 raises
            // Created while version 3 raises Updated.
            bool created = dailySalesReport.GetVersion() == 1;
            // Listeners receive a DeepClone copy rather than the instance returned to the caller.
            OnDataChanged(created ? ResourceChangeAction.Created : ResourceChangeAction.Updated, dailySalesReport.DeepClone());
            return dailySalesReport;
        }
    }
}
