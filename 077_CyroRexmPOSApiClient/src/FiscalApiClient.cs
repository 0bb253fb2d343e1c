using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.mPOS.ApiClient.Helpers;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;

namespace CyroRex.mPOS.ApiClient
{
    /// <summary>
    /// Thin wrapper over the shared API client that maps each fiscal printer operation to one
    /// endpoint under api/v1/fiscals, addressed by the fiscal name.
    /// </summary>
    public sealed class FiscalApiClient
    {
        private readonly IPortosApiClient api;

        /// <summary>
        /// Internal so instances come only from the owning client, which supplies the shared
        /// connection; the constructor itself does not check for null.
        /// </summary>
        internal FiscalApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #region Read

        /// <summary>
        /// Gets multiple <see cref="FiscalDto"/>.
        /// </summary>
        public Task<QueryResultDto<FiscalDto>> GetAll(CancellationToken cancellationToken)
        {
            // A fresh query with its default values is sent, so the paging and filters are
            // whatever FiscalQuery defaults to.
            return GetAll(new FiscalQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets multiple <see cref="FiscalDto"/>.
        /// </summary>
        public Task<QueryResultDto<FiscalDto>> GetAll(FiscalQuery query, CancellationToken cancellationToken)
        {
            // Unlike the other clients, this overload has no null check on the query, so a null
            // query reaches the URL helper unchanged.
            var url = ApiUrlHelper.GetResourcesUrl("api/v1/fiscals", query);

            // Every call here except the ones in the licence client adds authorization before
            // sending.
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<FiscalDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets a <see cref="FiscalDto"/>.
        /// Returns <b>NULL</b> if the <see cref="FiscalDto"/> is not found.
        /// </summary>
        /// <param name="fiscalName">The name of the <see cref="FiscalDto"/> to be loaded.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The <see cref="FiscalDto"/> entity matching the provided name or <b>NULL</b> if it is not found.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fiscalName" /> is null.</exception>
        public Task<FiscalDto> Get(string fiscalName, CancellationToken cancellationToken)
        {
            // An empty name is rejected along with null, because it would leave the {id} segment
            // of the route blank and target the collection path instead of one printer.
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            // The name is passed to the helper as the {id} value, so names containing reserved URI
            // characters depend on the helper's escaping.
            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}", fiscalName);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<FiscalDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Create

        /// <summary>
        /// Creates a new <see cref="FiscalDto" />.
        /// </summary>
        /// <param name="fiscal">The <see cref="FiscalDto" /> entity to be created.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The created <see cref="FiscalDto" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fiscal" /> is null.</exception>
        public Task<FiscalDto> Create(FiscalDto fiscal, CancellationToken cancellationToken)
        {
            // Only null is checked here; the contents of the DTO are left for the server to
            // validate.
            if (fiscal is null)
                throw new ArgumentNullException(nameof(fiscal));

            return api.CreatePostRequest("api/v1/fiscals", fiscal)
                .SetAuthorize()
                .SendAsync<FiscalDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates an existing <see cref="FiscalDto" />.
        /// </summary>
        /// <param name="fiscalName">The name of the <see cref="FiscalDto" /> to be updated.</param>
        /// <param name="fiscal">The <see cref="FiscalDto" /> entity to be updated.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The updated <see cref="FiscalDto" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fiscalName" /> or <paramref name="fiscal" /> is null.</exception>
        public Task<FiscalDto> Update(string fiscalName, FiscalDto fiscal, CancellationToken cancellationToken)
        {
            // Both the route name and the body must be present. The name in the route decides
            // which printer is updated, whatever name the body carries.
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            if (fiscal is null)
                throw new ArgumentNullException(nameof(fiscal));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}", fiscalName);

            return api.CreatePutRequest(url, fiscal)
                .SetAuthorize()
                .SendAsync<FiscalDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes an existing <see cref="FiscalDto" />.
        /// </summary>
        /// <param name="fiscalName">The name of the <see cref="FiscalDto" /> to be deleted.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The deleted <see cref="FiscalDto" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fiscalName" /> is null.</exception>
        public Task<FiscalDto> Remove(string fiscalName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}", fiscalName);

            // The deleted entity is read back from the response body, so a delete that returns no
            // data fails in EnsureResponseDataAsync rather than completing.
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<FiscalDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Send Open Drawer command to the fiscal printer.
        /// </summary>
        /// <param name="fiscalName">The name of the <see cref="FiscalDto" /> to open the cash drawer.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The completion task.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="fiscalName" /> is null.</exception>
        public Task OpenDrawer(string fiscalName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/open_drawer", fiscalName);

            // This is a POST with no body, and only the success status is checked; any response
            // content is ignored.
            return api.CreatePostRequest(url)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        /// <summary>
        /// Requests the cash transfer operation.
        /// </summary>
        /// <param name="fiscalName">The name of the <see cref="FiscalDto" /> on which the cash transfer will be done.</param>
        /// <param name="cashTransfer">The cash transfer to be processed.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The response DTO.</returns>
        public Task<DailySalesReportDto> CreateCashTransfer(string fiscalName, CashTransfer cashTransfer, CancellationToken cancellationToken)
        {
            // The cash transfer body is not checked for null, unlike Create and Update, so a null
            // transfer is sent as the request body.
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/cash_transfer", fiscalName);

            // The response is a DailySalesReportDto, the same type DoDailySalesReport returns,
            // rather than a transfer-specific result.
            return api.CreatePostRequest(url, cashTransfer)
                .SetAuthorize()
                .SendAsync<DailySalesReportDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Prints a copy of a chosen daily sales report; the context selecting it is sent as the
        /// body without a null check.
        /// </summary>
        public Task PrintDailySalesReportCopy(string fiscalName, DailySalesReportCopyContext context, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/daily_sales_report_copy", fiscalName);

            return api.CreatePostRequest(url, context)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        /// <summary>
        /// Prints a copy of the most recent daily sales report, so no context is needed and the
        /// request has no body.
        /// </summary>
        public Task PrintLastDailySalesReportCopy(string fiscalName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/last_daily_sales_report_copy", fiscalName);

            return api.CreatePostRequest(url)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        /// <summary>
        /// Prints a copy of a chosen record; the context is posted as is.
        /// </summary>
        public Task PrintRecordCopy(string fiscalName, RecordCopyContext context, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/print_record_copy", fiscalName);

            return api.CreatePostRequest(url, context)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        /// <summary>
        /// Same as PrintRecordCopy but for the last record, so it sends no body.
        /// </summary>
        public Task PrintLastRecordCopy(string fiscalName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/print_last_record_copy", fiscalName);

            return api.CreatePostRequest(url)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        /// <summary>
        /// Sends a body-less print command; the report is produced on the printer and nothing is
        /// returned to the caller.
        /// </summary>
        public Task PrintOverviewSalesReport(string fiscalName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/print_overview_sales_report", fiscalName);

            return api.CreatePostRequest(url)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        /// <summary>
        /// Summary and detailed interval reports share IntervalSalesReportContext and differ only
        /// in the route.
        /// </summary>
        public Task PrintSummaryIntervalSalesReport(string fiscalName, IntervalSalesReportContext context, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/print_summary_interval_sales_report", fiscalName);

            return api.CreatePostRequest(url, context)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        /// <summary>
        /// Same context type as the summary report; only the endpoint path changes the output.
        /// </summary>
        public Task PrintDetailedIntervalSalesReport(string fiscalName, IntervalSalesReportContext context, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/print_detailed_interval_sales_report", fiscalName);

            return api.CreatePostRequest(url, context)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        /// <summary>
        /// Do the daily sales report.
        /// </summary>
        /// <param name="fiscalName">The name of the <see cref="FiscalDto" />.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The response DTO.</returns>
        public Task<DailySalesReportDto> DoDailySalesReport(string fiscalName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/daily_sales_report", fiscalName);

            // Unlike the print calls, this one waits for response data and returns the report DTO,
            // so an empty body is treated as a failure.
            return api.CreatePostRequest(url)
                .SetAuthorize()
                .SendAsync<DailySalesReportDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Prints a non-fiscal record; the record context is not null-checked before being sent.
        /// </summary>
        public Task PrintNonfiscalRecord(string fiscalName, NonfiscalRecordContext nonfiscalRecord, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(fiscalName))
                throw new ArgumentNullException(nameof(fiscalName));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/fiscals/{id}/print_nonfiscal_record", fiscalName);

            return api.CreatePostRequest(url, nonfiscalRecord)
                .SetAuthorize()
                .SendAsync(cancellationToken)
                .EnsureSuccessResponseAsync();
        }

        #endregion
    }
}
