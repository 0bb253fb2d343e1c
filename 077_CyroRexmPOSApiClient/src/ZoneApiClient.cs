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
    /// Represents an zone api client.
    /// </summary>
    public sealed class ZoneApiClient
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
        /// Internal so that only this assembly can hand out instances. The api is stored without a
        /// null check.
        /// </summary>
        internal ZoneApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the zones.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the zones' retrieval.</returns>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<QueryResultDto<ZoneDto>> GetAll(CancellationToken cancellationToken)
        {
            // A fresh default query is passed, so this overload never reaches the null query check
            // of the other overload.
            return this.GetAll(new ZoneQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets the zones.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the zones' retrieval.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="query"/> is null.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<QueryResultDto<ZoneDto>> GetAll(ZoneQuery query, CancellationToken cancellationToken)
        {
            // No null check on query happens here; the result depends on what GetResourcesUrl does
            // with a null query.
            string url = ApiUrlHelper.GetResourcesUrl("api/v1/zones", query);

            // The request is built, authorized and sent in that order. A failed response surfaces
            // as an exception rather than as an empty result.
            return this.api
                .CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<ZoneDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets the zone with zone name.
        /// </summary>
        /// <param name="zoneName">The zone name.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the zone's retrieval.</returns>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="zoneName"/> is a <c>null</c> or empty string.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<ZoneDto> Get(string zoneName, CancellationToken cancellationToken)
        {
            // Rejecting null or empty here keeps the request from reaching the zones collection
            // instead of a single zone.
            if (string.IsNullOrEmpty(zoneName)) { throw new ArgumentNullException(nameof(zoneName)); }

            string url = GetZoneUrl(zoneName);

            return this.api
                .CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<ZoneDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Creates the specified zone.
        /// </summary>
        /// <param name="zone">The zone.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the creation.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="zone"/> is null.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<ZoneDto> Create(ZoneDto zone, CancellationToken cancellationToken)
        {
            // Checked before any request is built, so a null body never produces an empty POST.
            if (zone == null) { throw new ArgumentNullException(nameof(zone)); }

            return this.api
                .CreatePostRequest("api/v1/zones", zone)
                .SetAuthorize()
                .SendAsync<ZoneDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Updates the zone with the specified zone name.
        /// </summary>
        /// <param name="zoneName">The zone name.</param>
        /// <param name="zone">The zone.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the update.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="zoneName"/> is a <c>null</c> or empty string.<para> -or- </para><paramref name="zone"/> is null.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<ZoneDto> Update(string zoneName, ZoneDto zone, CancellationToken cancellationToken)
        {
            // Both arguments are checked before the URL is built, so a bad call never sends a
            // partial PUT.
            if (string.IsNullOrEmpty(zoneName)) { throw new ArgumentNullException(nameof(zoneName)); }
            if (zone == null) { throw new ArgumentNullException(nameof(zone)); }

            string url = GetZoneUrl(zoneName);

            return this.api
                .CreatePutRequest(url, zone)
                .SetAuthorize()
                .SendAsync<ZoneDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Deletes the zone with the specified zone name.
        /// </summary>
        /// <param name="zoneName">The zone name.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>An async task which contains the result of the deletion.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="zoneName"/> is a <c>null</c> or empty string.</exception>
        /// <exception cref="OperationCanceledException">The token has had cancellation requested.</exception>
        /// <exception cref="ResponseException">A response error occurred.</exception>
        /// <exception cref="InvalidOperationException">An operation error occurred.</exception>
        public Task<ZoneDto> Delete(string zoneName, CancellationToken cancellationToken)
        {
            // Without this check an empty name would end up as a DELETE aimed at the zones
            // collection.
            if (string.IsNullOrEmpty(zoneName)) { throw new ArgumentNullException(nameof(zoneName)); }

            string url = GetZoneUrl(zoneName);

            return this.api
                .CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<ZoneDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Repeats the caller's null or empty check, so every path that builds a zone URL is
        /// guarded.
        /// </summary>
        private static string GetZoneUrl(string zoneName)
        {
            if (string.IsNullOrEmpty(zoneName)) { throw new ArgumentNullException(nameof(zoneName)); }

            // For example, zone name "bar" fills the id slot of "api/v1/zones/{id}".
            return ApiUrlHelper.GetResourceUrl("api/v1/zones/{id}", zoneName);
        }

        #endregion
    }
}
