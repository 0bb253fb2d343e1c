using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.API.Core.DTOs.Queries;

namespace CyroRex.mPOS.ApiClient
{
    /// <summary>
    /// Reports can only be listed, read and deleted here; this client has no create or update.
    /// </summary>
    public sealed class DailySalesReportApiClient
    {
        private readonly IPortosApiClient api;

        #region Constructors

        /// <summary>
        /// Only created inside this library, where it shares one IPortosApiClient with the other
        /// clients.
        /// </summary>
        internal DailySalesReportApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a collection of DailySalesReportDtos as a page.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the DailySalesReport collection and their cursors.</returns>
        public Task<QueryResultDto<DailySalesReportDto>> GetAll(CancellationToken cancellationToken)
        {
            // A default DailySalesReportQuery fetches the first page with the server's default
            // options.
            return GetAll(new DailySalesReportQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets a collection of DailySalesReportDtos as a page.
        /// </summary>
        /// <param name="query">The query options.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the DailySalesReport collection and their cursors.</returns>
        public Task<QueryResultDto<DailySalesReportDto>> GetAll(DailySalesReportQuery query, CancellationToken cancellationToken)
        {
            // A null query throws here instead of producing a broken list URL.
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // Filters and paging from the query become part of the list URL; cursors come back in
            // the result.
            var url = Helpers.ApiUrlHelper.GetResourcesUrl("api/v1/dailysalesreports", query);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<DailySalesReportDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets a DailySalesReport by the `id`.
        /// </summary>
        /// <param name="id">The Id of the DailySalesReport to fetch.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The DailySalesReport that matches the Id.</returns>
        public Task<DailySalesReportDto> Get(string id, CancellationToken cancellationToken)
        {
            // A null or empty id is rejected before any request goes out.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            var url = Helpers.ApiUrlHelper.GetResourceUrl("api/v1/dailysalesreports/{id}", id);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<DailySalesReportDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Deletes a DailySalesReport.
        /// </summary>
        /// <param name="id">The Id of the DailySalesReport to delete.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The deleted DailySalesReport.</returns>
        public Task<DailySalesReportDto> Delete(string id, CancellationToken cancellationToken)
        {
            // Same id rule as Get.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            var url = Helpers.ApiUrlHelper.GetResourceUrl("api/v1/dailysalesreports/{id}", id);

            // The server returns the deleted report.
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<DailySalesReportDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

    }
}
