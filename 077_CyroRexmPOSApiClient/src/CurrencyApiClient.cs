using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.API.Core.DTOs.Queries;

namespace CyroRex.mPOS.ApiClient
{
    /// <summary>
    /// Wraps the currency endpoints; every call is authorized and returns the response data.
    /// </summary>
    public sealed class CurrencyApiClient
    {
        private readonly IPortosApiClient api;

        #region Constructors

        /// <summary>
        /// Only created inside this library, where it shares one IPortosApiClient with the other
        /// clients.
        /// </summary>
        internal CurrencyApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a collection of CurrencyDtos as a page.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the Currency collection and their cursors.</returns>
        public Task<QueryResultDto<CurrencyDto>> GetAll(CancellationToken cancellationToken)
        {
            // A default CurrencyQuery fetches the first page with the server's default options.
            return GetAll(new CurrencyQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets a collection of CurrencyDtos as a page.
        /// </summary>
        /// <param name="query">The query options.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the Currency collection and their cursors.</returns>
        public Task<QueryResultDto<CurrencyDto>> GetAll(CurrencyQuery query, CancellationToken cancellationToken)
        {
            // A null query throws here instead of producing a broken list URL.
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // The query options become part of the list URL; cursors for the next pages come back
            // in the result.
            var url = Helpers.ApiUrlHelper.GetResourcesUrl("api/v1/currencies", query);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<CurrencyDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets a Currency by the `id`.
        /// </summary>
        /// <param name="id">The Id of the Currency to fetch.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The Currency that matches the Id.</returns>
        public Task<CurrencyDto> Get(string id, CancellationToken cancellationToken)
        {
            // A null or empty id is rejected before any request goes out.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            // Puts the id into the resource URL shared by Get, Update and Delete.
            var url = GetCurrencyUrl(id);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<CurrencyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Creates a Currency.
        /// </summary>
        /// <param name="currency">The Currency to create.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The created Currency.</returns>
        public Task<CurrencyDto> Create(CurrencyDto currency, CancellationToken cancellationToken)
        {
            // Only the body is checked for null; field rules are left to the server.
            if (currency == null)
            {
                throw new ArgumentNullException(nameof(currency));
            }

            // Create posts to the collection URL rather than to a single-resource URL.
            return api.CreatePostRequest("api/v1/currencies", currency)
                .SetAuthorize()
                .SendAsync<CurrencyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Updates a Currency.
        /// </summary>
        /// <param name="id">The Currency id to update.</param>
        /// <param name="currency">The new Currency.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The updated Currency.</returns>
        public Task<CurrencyDto> Update(string id, CurrencyDto currency, CancellationToken cancellationToken)
        {
            // Only the id is checked here; the body goes to the server as it is.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            var url = GetCurrencyUrl(id);

            // The DTO is sent as the PUT body; the server returns the stored currency.
            return api.CreatePutRequest(url, currency)
                .SetAuthorize()
                .SendAsync<CurrencyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Deletes a Currency.
        /// </summary>
        /// <param name="id">The Id of the Currency to delete.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The deleted Currency.</returns>
        public Task<CurrencyDto> Delete(string id, CancellationToken cancellationToken)
        {
            // Same id rule as Get, so an empty id never reaches the collection URL.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            var url = GetCurrencyUrl(id);

            // The server returns the deleted currency.
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<CurrencyDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks the id again, so the helper also rejects empty ids from any other caller.
        /// </summary>
        private static string GetCurrencyUrl(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            // Fills {id} in the template, for example id "EUR" gives api/v1/currencies/EUR.
            return Helpers.ApiUrlHelper.GetResourceUrl("api/v1/currencies/{id}", id);
        }

        #endregion
    }
}
