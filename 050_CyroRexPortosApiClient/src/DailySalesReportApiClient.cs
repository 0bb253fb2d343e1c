/*
 * Reads and deletes daily sales reports; there are no create or update calls here. Listing builds
 * the collection URL from a query. Get and delete fill the item route inline instead of through a
 * shared helper. Every request is authorized, sent through the shared IPortosApiClient, and
 * unwrapped to its typed data.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient
{
    public sealed class DailySalesReportApiClient
    {
        /// <summary>
        /// Request factory; the constructor rejects null.
        /// </summary>
        private readonly IPortosApiClient api;

        // Constructors

        internal DailySalesReportApiClient(IPortosApiClient api)
        {
            this.api = api ?? throw new ArgumentNullException(nameof(api));
        }

        // Methods

        public Task<QueryResultDto<DailySalesReportDto>> GetAllAsync(CancellationToken cancellationToken) => GetAllAsync(new DailySalesReportQuery(), cancellationToken);

        /// <summary>
        /// A null query throws; the token-only overload passes a new default DailySalesReportQuery.
        /// </summary>
        public Task<QueryResultDto<DailySalesReportDto>> GetAllAsync(DailySalesReportQuery query, CancellationToken cancellationToken)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));


            var uri = ApiUrlHelper.GetResourcesUrl("api/v2/dailysalesreports", query);

            return api
                .CreateGetRequest(uri)
                .SetAuthorize(true)
                .SendAsync<QueryResultDto<DailySalesReportDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<DailySalesReportDto> GetAsync(string id, CancellationToken cancellationToken)
        {
            // Rejects null, "" and whitespace with ArgumentException.
            if (string.IsNullOrWhiteSpace(id))
                throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));


            // The route template has an {id} placeholder, like the other clients.
            var uri = ApiUrlHelper.GetResourceUrl("api/v2/dailysalesreports/{id}", id);

            return api
                .CreateGetRequest(uri)
                .SetAuthorize(true)
                .SendAsync<DailySalesReportDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<DailySalesReportDto> DeleteAsync(string id, CancellationToken cancellationToken)
        {
            // Only null and "" are rejected, with ArgumentNullException; a whitespace id is placed
            // into the route unchanged.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));


            var url = ApiUrlHelper.GetResourceUrl("api/v2/dailysalesreports/{id}", id);

            // DELETE expects a report in the response body, which is unwrapped and returned.
            return api
                .CreateDeleteRequest(url)
                .SetAuthorize(true)
                .SendAsync<DailySalesReportDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }
    }
}
