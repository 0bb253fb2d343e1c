/*
 * Wraps the fiscals endpoints of the Portos API: lookups of fiscals, and actions such as opening
 * the drawer, printing reports and copies, and recording cash transfers. Lookups go through the
 * ManagerBase helpers with private fetch delegates, while actions call the fiscal API client
 * directly. Most actions catch ApiValidationResponseException and rethrow the exception built by
 * FlattenMessage. The few that return the client's task directly let that exception reach callers
 * unchanged. Unlike the daily sales report manager, none of these actions raises a data-change
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData.Extensions;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient;
using CyroRex.Portos.ApiClient.Exceptions;
using CyroRex.Portos.POS.Modules.Api.Services.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Services.Notifications;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;
using Prism.Events;
using CyroRex.Portos.Core.DTOs;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data {
    internal sealed class FiscalManager : ManagerBase<Fiscal>, IFiscalManager {
        private readonly IPortosClient portosClient;

        public FiscalManager(IPortosClient portosClient, IAuthManager authManager, IResourceNotificationClient notificationClient,
            IEventAggregator eventAggregator, ILoggerFactory loggerFactory)
            : base(CreateNotificationDataStoreOptions(), notificationClient, authManager, eventAggregator, loggerFactory) {
            this.portosClient = portosClient ?? throw new ArgumentNullException(nameof(portosClient));
        }

        private static NotificationDataStoreOptions CreateNotificationDataStoreOptions() {
            // This is the resource name for the notification data store given to the base class.
            return new NotificationDataStoreOptions("fiscals");
        }

        public Task<IReadOnlyList<Fiscal>> GetAllAsync(CancellationToken cancellationToken) {
            // Delegates to the filtered overload with a default FiscalQuery.
            return GetAllAsync(new FiscalQuery(), cancellationToken);
        }

        public async Task<IReadOnlyList<Fiscal>> GetAllAsync(FiscalQuery query, CancellationToken cancellationToken) {
            var queryResult = await GetAllAsync(query, GetAllAsyncDelegate, cancellationToken).ConfigureAwait(false);
            // Only the items are kept, so the total count in the query result is discarded.
            return queryResult.Items;
        }

        private async Task<QueryResult<Fiscal>> GetAllAsyncDelegate(FiscalQuery query, CancellationToken cancellationToken) {
            QueryResultDto<FiscalDto> queryResultDto = await portosClient.GetFiscalsApi()
                .GetAllAsync(query, cancellationToken)
                .ConfigureAwait(false);

            // Each FiscalDto becomes a model, and the query and the server's total count travel
            // with the result.
            return queryResultDto.ToQueryResult(query, i => i.ToModel());
        }

        public Task<IReadOnlyList<Fiscal>> GetAllActiveAsync(CancellationToken cancellationToken) {
            var query = new FiscalQuery();
            // The query is restricted to fiscals whose IsActive equals true before the filtered
            // overload is reused.
            query.Filter.IsActive.Equal(true);

            return GetAllAsync(query, cancellationToken);
        }

        public Task<Fiscal> GetAsync(string fiscalName, CancellationToken cancellationToken) {
            // The fiscal name acts as the id, and GetAsyncDelegate is the loader handed to the
            // base helper.
            return GetByIdAsync(fiscalName, GetAsyncDelegate, cancellationToken);
        }

        private async Task<Fiscal> GetAsyncDelegate(string fiscalName, CancellationToken cancellationToken) {
            // A null, empty or whitespace name throws here, before any request is made.
            if(string.IsNullOrWhiteSpace(fiscalName)) {
                throw new ArgumentException($"'{nameof(fiscalName)}' cannot be null or whitespace.", nameof(fiscalName));
            }

            FiscalDto fiscalDto = await portosClient.GetFiscalsApi().GetAsync(fiscalName, cancellationToken).ConfigureAwait(false);
            return fiscalDto.ToModel();
        }

        public Task OpenDrawer(string fiscalName, CancellationToken cancellationToken) {
            // The client task is returned as is, so a validation exception reaches the caller
            // without being flattened.
            return portosClient.GetFiscalsApi()
                .OpenDrawerAsync(fiscalName, cancellationToken);
        }

        /// <summary>
        /// Uses the same client call as PerformDailySalesReportAsync but only maps the result, with
        /// no change notification and no name check.
        /// </summary>
        public async Task<DailySalesReport> PrintDailySalesReport(string fiscalName, CancellationToken cancellationToken) {
            FiscalApiClient fiscalApi = portosClient.GetFiscalsApi();

            try {
                DailySalesReportDto dailySalesReportDto = await fiscalApi.DoDailySalesReportAsync(fiscalName, cancellationToken).ConfigureAwait(false);
                return dailySalesReportDto.ToModel();
            } catch(ApiValidationResponseException exception) {
                throw exception.FlattenMessage();
            }
        }

        public async Task<DailySalesReport> DoCashTransfer(string fiscalName, CashTransfer cashTransfer, CancellationToken cancellationToken) {
            FiscalApiClient fiscalApi = portosClient.GetFiscalsApi();

            try {
                // The transfer is converted to its DTO before the request. The endpoint answers
                // with a daily sales report, which is mapped to a model.
                var cashTransferDto = CashTransferDto.Create(cashTransfer);
                DailySalesReportDto dailySalesReportDto = await fiscalApi.CreateCashTransferAsync(fiscalName, cashTransferDto, cancellationToken).ConfigureAwait(false);
                return dailySalesReportDto.ToModel();
            } catch(ApiValidationResponseException exception) {
                throw exception.FlattenMessage();
            }
        }

        public async Task PrintRecordCopy(string fiscalName, RecordCopyContext context, CancellationToken cancellationToken) {
            FiscalApiClient fiscalApi = portosClient.GetFiscalsApi();

            try {
                // A null report number stays null and any other value is cast to uint. The ticket
                // number is always cast to uint.
                var dto = new RecordCopyContextDto() {
                    DailySalesReportDate = context.DailySalesReportDate,
                    DailySalesReportNumber = context.DailySalesReportNumber is null ? null : (uint?)context.DailySalesReportNumber,
                    TicketNumber = (uint)context.TicketNumber,
                };
                await fiscalApi.PrintRecordCopyAsync(fiscalName, dto, cancellationToken).ConfigureAwait(false);
            } catch(ApiValidationResponseException exception) {
                throw exception.FlattenMessage();
            }
        }

        public Task PrintLastRecordCopy(string fiscalName, CancellationToken cancellationToken) {
            return portosClient.GetFiscalsApi()
                .PrintLastRecordCopyAsync(fiscalName, cancellationToken);
        }

        public Task PrintOverviewSalesReport(string fiscalName, CancellationToken cancellationToken) {
            return portosClient.GetFiscalsApi()
                .PrintOverviewSalesReportAsync(fiscalName, cancellationToken);
        }

        public async Task PrintIntervalSalesReport(string fiscalName, IntervalSalesReportContext context, CancellationToken cancellationToken) {
            FiscalApiClient fiscalApi = portosClient.GetFiscalsApi();

            try {
                var dto = new IntervalSalesReportContextDto() {
                    DsrDateFrom = context.DateTimeOffsetRange?.From,
                    DsrDateTo = context.DateTimeOffsetRange?.To,
                    DsrNumberFrom = context.NumberRange?.From is null ? null : (uint?)context.NumberRange.From,
                    DsrNumberTo = context.NumberRange?.To is null ? null : (uint?)context.NumberRange.To
                };

                // Detailed selects the detailed print call, and every other
                // IntervalSalesReportType value falls through to the summary call.
                Task printTask = context.Type == IntervalSalesReportType.Detailed
                    ? fiscalApi.PrintDetailedIntervalSalesReportAsync(fiscalName, dto, cancellationToken)
                    : fiscalApi.PrintSummaryIntervalSalesReportAsync(fiscalName, dto, cancellationToken);

                // Awaiting inside the try is what lets the catch see failures from the print call.
                // Returning the task directly would let them escape unflattened.
                await printTask.ConfigureAwait(false);
            } catch(ApiValidationResponseException exception) {
                throw exception.FlattenMessage();
            }
        }

        public async Task PrintDailySalesReportCopy(string fiscalName, DailySalesReportCopyContext context, CancellationToken cancellationToken) {
            FiscalApiClient fiscalApi = portosClient.GetFiscalsApi();

            try {
                var dto = new DailySalesReportCopyContextDto() {
                    DailySalesReportDate = context.DailySalesReportDate,
                    DailySalesReportNumber = context.DailySalesReportNumber is null ? null : (uint?)context.DailySalesReportNumber
                };
                await fiscalApi.PrintDailySalesReportCopyAsync(fiscalName, dto, cancellationToken).ConfigureAwait(false);
            } catch(ApiValidationResponseException exception) {
                throw exception.FlattenMessage();
            }
        }

        public Task PrintLastDailySalesReportCopy(string fiscalName, CancellationToken cancellationToken) {
            return portosClient.GetFiscalsApi()
                .PrintLastDailySalesReportCopyAsync(fiscalName, cancellationToken);
        }

        public async Task PrintNonfiscalRecord(string fiscalName, NonfiscalRecordContext nonfiscalRecord, CancellationToken cancellationToken) {
            FiscalApiClient fiscalApi = portosClient.GetFiscalsApi();

            try {
                // The context model is sent as is, without a DTO conversion.
                await fiscalApi.PrintNonfiscalRecordAsync(fiscalName, nonfiscalRecord, cancellationToken).ConfigureAwait(false);
            } catch(ApiValidationResponseException exception) {
                throw exception.FlattenMessage();
            }
        }
    }
}
