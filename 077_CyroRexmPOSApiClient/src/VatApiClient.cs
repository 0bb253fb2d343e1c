namespace CyroRex.mPOS.ApiClient
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using CyroRex.Collections;
    using CyroRex.mPOS.ApiClient;
    using CyroRex.mPOS.ApiClient.Helpers;
    using CyroRex.mPOS.Core.DTOs;
    using CyroRex.mPOS.Core.Models;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.Portos.API.Core.DTOs.Queries;

    /// <summary>
    /// Represents an vat api client.
    /// </summary>
    public sealed class VatApiClient
    {
        #region Fields

        /// <summary>
        /// Shared by every request this client builds; it is set once by the constructor and never
        /// replaced.
        /// </summary>
        private readonly IPortosApiClient api;

        #endregion

        #region Constructors

        /// <summary>
        /// Internal so that only this assembly can hand out instances. The api is not checked for
        /// null.
        /// </summary>
        internal VatApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the vats.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the vats' retrieval.</returns>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<QueryResultDto<VatDto>> GetAll(CancellationToken cancellationToken)
        {
            // A fresh default query is passed, so this overload never reaches the null query check
            // of the other overload.
            return this.GetAll(new VatQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets the vats.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the vats' retrieval.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="query"/> is null.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<QueryResultDto<VatDto>> GetAll(VatQuery query, CancellationToken cancellationToken)
        {
            // No null check on query happens here; the result depends on what GetResourcesUrl does
            // with a null query.
            string url = ApiUrlHelper.GetResourcesUrl("api/v1/vats", query);

            // The request is built, authorized and sent in that order. A failed response surfaces
            // as an exception rather than as an empty result.
            return this.api
                .CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<VatDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets the vat with the specified category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the vat's retrieval.</returns>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<VatDto> Get(byte category, CancellationToken cancellationToken)
        {
            // The category is a byte, so it cannot be null or empty and no argument check is
            // needed.
            string url = GetVatUrl(category);

            return this.api
                .CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<VatDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Creates the specified vat.
        /// </summary>
        /// <param name="vat">The vat.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the creation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vat"/> is null.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<VatDto> Create(VatDto vat, CancellationToken cancellationToken)
        {
            // Checked before any request is built, so a null body never produces an empty POST.
            if (vat == null) { throw new ArgumentNullException(nameof(vat)); }

            return this.api
                .CreatePostRequest("api/v1/vats", vat)
                .SetAuthorize()
                .SendAsync<VatDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Updates the vat with the specified category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="vat">The vat.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the update.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vat"/> is null.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<VatDto> Update(byte category, VatDto vat, CancellationToken cancellationToken)
        {
            // Only the body can be null; the byte category always yields a URL.
            if (vat == null) { throw new ArgumentNullException(nameof(vat)); }

            string url = GetVatUrl(category);

            return this.api
                .CreatePutRequest(url, vat)
                .SetAuthorize()
                .SendAsync<VatDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Deletes the vat with the specified category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the deletion.</returns>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<VatDto> Delete(byte category, CancellationToken cancellationToken)
        {
            // The deleted VAT is read from the response body, so the call fails if the server
            // answers without data.
            string url = GetVatUrl(category);

            return this.api
                .CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<VatDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// The byte is written as decimal text with no padding, so category 5 gives "api/v1/vats/5"
        /// and 200 gives "api/v1/vats/200".
        /// </summary>
        private static string GetVatUrl(byte category)
        {
            return ApiUrlHelper.GetResourceUrl("api/v1/vats/{id}", category.ToString());
        }

        #endregion
    }
}
