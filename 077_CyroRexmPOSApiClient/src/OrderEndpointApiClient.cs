using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.mPOS.ApiClient.Helpers;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;

namespace CyroRex.mPOS.ApiClient
{
    /// <summary>
    /// Client for order endpoints, which are addressed by name under api/v1/orderendpoints.
    /// </summary>
    public sealed class OrderEndpointApiClient
    {
        private readonly IPortosApiClient api;

        internal OrderEndpointApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #region Read

        /// <summary>
        /// Gets multiple <see cref="OrderEndpointDto"/>.
        /// </summary>
        public Task<QueryResultDto<OrderEndpointDto>> GetAll(CancellationToken cancellationToken)
        {
            return GetAll(new OrderEndpointQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets multiple <see cref="OrderEndpointDto"/>.
        /// </summary>
        public Task<QueryResultDto<OrderEndpointDto>> GetAll(OrderEndpointQuery query, CancellationToken cancellationToken)
        {
            // Rejects a null query, so the URL helper always receives one.
            if (query is null)
                throw new ArgumentNullException(nameof(query));

            var url = ApiUrlHelper.GetResourcesUrl("api/v1/orderendpoints", query);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<OrderEndpointDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets a <see cref="OrderEndpointDto"/>.
        /// Returns <b>NULL</b> if the <see cref="OrderEndpointDto"/> is not found.
        /// </summary>
        /// <param name="orderEndpointName">The name of the <see cref="OrderEndpointDto"/> to be loaded.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The <see cref="OrderEndpointDto"/> entity matching the provided name or <b>NULL</b> if it is not found.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="orderEndpointName" /> is null.</exception>
        public Task<OrderEndpointDto> Get(string orderEndpointName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(orderEndpointName))
                throw new ArgumentNullException(nameof(orderEndpointName));

            // The shared helper builds the single-endpoint URL for Get, Update and Delete so all
            // three address the same route.
            var url = GetOrderEndpointUrl(orderEndpointName);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<OrderEndpointDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Create

        /// <summary>
        /// Creates a new <see cref="OrderEndpointDto" />.
        /// </summary>
        /// <param name="orderEndpoint">The <see cref="OrderEndpointDto" /> entity to be created.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The created <see cref="OrderEndpointDto" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="orderEndpoint" /> is null.</exception>
        public Task<OrderEndpointDto> Create(OrderEndpointDto orderEndpoint, CancellationToken cancellationToken)
        {
            if (orderEndpoint is null)
                throw new ArgumentNullException(nameof(orderEndpoint));

            return api.CreatePostRequest("api/v1/orderendpoints", orderEndpoint)
                .SetAuthorize()
                .SendAsync<OrderEndpointDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates an existing <see cref="OrderEndpointDto" />.
        /// </summary>
        /// <param name="orderEndpointName">The name of the <see cref="OrderEndpointDto" /> to be updated.</param>
        /// <param name="orderEndpoint">The <see cref="OrderEndpointDto" /> entity to be updated.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The updated <see cref="OrderEndpointDto" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="orderEndpointName" /> or <paramref name="orderEndpoint" /> is null.</exception>
        public Task<OrderEndpointDto> Update(string orderEndpointName, OrderEndpointDto orderEndpoint, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(orderEndpointName))
                throw new ArgumentNullException(nameof(orderEndpointName));

            if (orderEndpoint is null)
                throw new ArgumentNullException(nameof(orderEndpoint));

            // The route name, not the body, identifies which endpoint is updated, so it is
            // possible to rename through the body.
            var url = GetOrderEndpointUrl(orderEndpointName);

            return api.CreatePutRequest(url, orderEndpoint)
                .SetAuthorize()
                .SendAsync<OrderEndpointDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes an existing <see cref="OrderEndpointDto" />.
        /// </summary>
        /// <param name="orderEndpointName">The name of the <see cref="OrderEndpointDto" /> to be deleted.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The deleted <see cref="OrderEndpointDto" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="orderEndpointName" /> is null.</exception>
        public Task<OrderEndpointDto> Delete(string orderEndpointName, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(orderEndpointName))
                throw new ArgumentNullException(nameof(orderEndpointName));

            var url = GetOrderEndpointUrl(orderEndpointName);

            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<OrderEndpointDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        /// <summary>
        /// This repeats the caller's null or empty check, so it stays safe to use from any new
        /// caller that skips the check.
        /// </summary>
        private static string GetOrderEndpointUrl(string orderEndpointName)
        {
            if (string.IsNullOrEmpty(orderEndpointName))
                throw new ArgumentNullException(nameof(orderEndpointName));

            // The name is sent as the {id} value even though the parameter is a name.
            return ApiUrlHelper.GetResourceUrl("api/v1/orderendpoints/{id}", orderEndpointName);
        }
    }
}
