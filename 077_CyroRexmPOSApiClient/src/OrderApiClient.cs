/*
 * Wraps the order endpoints of the API. Each method checks its arguments, builds a URL from a
 * route template and an id, creates a request through the shared IPortosApiClient, marks it with
 * SetAuthorize, sends it, and passes the task through EnsureResponseDataAsync. Argument checks run
 * synchronously, before any request is built, so bad input throws at the call instead of surfacing
 * through the returned task. The three SetStatus overloads post the same OrderStatusContext body
 * to a whole order, to one item of an order, or to one named endpoint of an order.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.mPOS.ApiClient.Helpers;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;

namespace CyroRex.mPOS.ApiClient
{
    public sealed class OrderApiClient
    {
        /// <summary>
        /// Set once by the internal constructor and reused by every request, so callers outside the
        /// assembly cannot construct this client themselves.
        /// </summary>
        private readonly IPortosApiClient api;

        internal OrderApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #region Read

        /// <summary>
        /// Gets multiple <see cref="OrderDto"/>.
        /// </summary>
        public Task<QueryResultDto<OrderDto>> GetAll(CancellationToken cancellationToken)
        {
            // Delegates with a new default OrderQuery, so both overloads share the same null check
            // and URL building.
            return GetAll(new OrderQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets multiple <see cref="OrderDto"/>.
        /// </summary>
        public Task<QueryResultDto<OrderDto>> GetAll(OrderQuery query, CancellationToken cancellationToken)
        {
            // A null query is rejected here rather than being passed on to
            // ApiUrlHelper.GetResourcesUrl.
            if (query is null)
                throw new ArgumentNullException(nameof(query));

            var url = ApiUrlHelper.GetResourcesUrl("api/v1/orders", query);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<OrderDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets a <see cref="OrderDto"/>.
        /// Returns <b>NULL</b> if the <see cref="OrderDto"/> is not found.
        /// </summary>
        public Task<OrderDto> Get(string id, CancellationToken cancellationToken)
        {
            // An empty id is rejected too, and still raises ArgumentNullException; for example
            // Get("", token) throws before any request is made.
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            // The id fills the {id} placeholder; Delete and the first SetStatus build the same
            // resource path.
            var url = ApiUrlHelper.GetResourceUrl("api/v1/orders/{id}", id);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Processes the orders.
        /// </summary>
        public Task<OrderDto[]> Process(ProcessOrdersContext context, CancellationToken cancellationToken)
        {
            // Process posts the context to a fixed path and expects an array of orders in return.
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            return api.CreatePostRequest("api/v1/orders/process", context)
                .SetAuthorize()
                .SendAsync<OrderDto[]>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes an order.
        /// </summary>
        public Task<OrderDto> Delete(string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/orders/{id}", id);

            // Same URL as Get, sent with the DELETE verb.
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Order status

        /// <summary>
        /// Sets the status of the whole order addressed by id.
        /// </summary>
        public Task<OrderDto> SetStatus(string id, OrderStatusContext statusContext, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            if (statusContext is null)
                throw new ArgumentNullException(nameof(statusContext));

            var url = ApiUrlHelper.GetResourceUrl("api/v1/orders/{id}/status", id);

            return api.CreatePostRequest(url, statusContext)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Sets the status of one item, addressed by order id and numeric item id.
        /// </summary>
        public Task<OrderDto> SetStatus(string id, uint itemId, OrderStatusContext statusContext, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            if (statusContext is null)
                throw new ArgumentNullException(nameof(statusContext));

            // The property names mirror the {id} and {itemId} placeholders in the template below.
            // itemId is a uint and is not checked, so 0 is passed through.
            var route = new { id = id, itemId = itemId };

            var url = UriHelper.CreateUri("api/v1/orders/{id}/items/{itemId}/status", route);

            return api.CreatePostRequest(url, statusContext)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Sets the status for one named endpoint of the order; endpointName gets the same
        /// null-or-empty check as id.
        /// </summary>
        public Task<OrderDto> SetStatus(string id, string endpointName, OrderStatusContext statusContext, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentNullException(nameof(id));

            if (string.IsNullOrEmpty(endpointName))
                throw new ArgumentNullException(nameof(endpointName));

            if (statusContext is null)
                throw new ArgumentNullException(nameof(statusContext));

            var route = new { id = id, endpointName = endpointName };

            var url = UriHelper.CreateUri("api/v1/orders/{id}/endpoints/{endpointName}/status", route);

            return api.CreatePostRequest(url, statusContext)
                .SetAuthorize()
                .SendAsync<OrderDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion
    }
}
