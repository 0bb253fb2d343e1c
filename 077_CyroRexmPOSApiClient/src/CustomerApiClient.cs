using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.Portos.API.Core.DTOs.Queries;

namespace CyroRex.mPOS.ApiClient
{
    /// <summary>
    /// Wraps the customer endpoints; customers are addressed by card id, not by a separate id.
    /// </summary>
    public sealed class CustomerApiClient
    {
        private readonly IPortosApiClient api;

        #region Constructors

        /// <summary>
        /// Only created inside this library, where it shares one IPortosApiClient with the other
        /// clients.
        /// </summary>
        internal CustomerApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a collection of CustomerDtos as a page.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the Customer collection and their cursors.</returns>
        public Task<QueryResultDto<CustomerDto>> GetAll(CancellationToken cancellationToken)
        {
            // A default CustomerQuery fetches the first page with the server's default options.
            return GetAll(new CustomerQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets a collection of CustomerDtos as a page.
        /// </summary>
        /// <param name="query">The query options.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the Customer collection and their cursors.</returns>
        public Task<QueryResultDto<CustomerDto>> GetAll(CustomerQuery query, CancellationToken cancellationToken)
        {
            // A null query throws here instead of producing a broken list URL.
            if (query == null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // The query options become part of the list URL; paging cursors come back in the
            // result.
            var url = Helpers.ApiUrlHelper.GetResourcesUrl("api/v1/customers", query);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<CustomerDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets a Customer by the `id`.
        /// </summary>
        /// <param name="cardId">The cardId of the Customer to fetch.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The Customer that matches the cardId.</returns>
        public Task<CustomerDto> Get(string cardId, CancellationToken cancellationToken)
        {
            // The card id is the key: a null or empty value throws before any request is sent.
            if (string.IsNullOrEmpty(cardId))
            {
                throw new ArgumentNullException(nameof(cardId));
            }

            // The card id fills the {id} slot, so the server looks customers up by card.
            var url = GetCustomerUrl(cardId);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<CustomerDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Creates a Customer.
        /// </summary>
        /// <param name="customer">The Customer to create.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The created Customer.</returns>
        public Task<CustomerDto> Create(CustomerDto customer, CancellationToken cancellationToken)
        {
            // Only the body is checked for null; field rules are left to the server.
            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            // Create posts to the collection URL; the card id travels inside the DTO.
            return api.CreatePostRequest("api/v1/customers", customer)
                .SetAuthorize()
                .SendAsync<CustomerDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Updates a Customer.
        /// </summary>
        /// <param name="cardId">The Customer cardId to update.</param>
        /// <param name="customer">The new Customer.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The updated Customer.</returns>
        public Task<CustomerDto> Update(string cardId, CustomerDto customer, CancellationToken cancellationToken)
        {
            // Both the card id and the body are required; either being missing throws before any
            // request is sent.
            if (string.IsNullOrEmpty(cardId))
            {
                throw new ArgumentNullException(nameof(cardId));
            }

            if (customer == null)
            {
                throw new ArgumentNullException(nameof(customer));
            }

            var url = GetCustomerUrl(cardId);

            // The DTO is sent as the PUT body to the card's URL, and the stored customer is
            // returned.
            return api.CreatePutRequest(url, customer)
                .SetAuthorize()
                .SendAsync<CustomerDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Deletes a Customer.
        /// </summary>
        /// <param name="cardId">The cardId of the Customer to delete.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The deleted Customer.</returns>
        public Task<CustomerDto> Delete(string cardId, CancellationToken cancellationToken)
        {
            // Same card id rule as Get.
            if (string.IsNullOrEmpty(cardId))
            {
                throw new ArgumentNullException(nameof(cardId));
            }

            var url = GetCustomerUrl(cardId);

            // The server returns the deleted customer.
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<CustomerDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks the card id again, so this helper also rejects empty values from any other
        /// caller.
        /// </summary>
        private static string GetCustomerUrl(string cardId)
        {
            if (string.IsNullOrEmpty(cardId))
            {
                throw new ArgumentNullException(nameof(cardId));
            }

            // Fills {id} with the card id, for example "123" gives api/v1/customers/123.
            return Helpers.ApiUrlHelper.GetResourceUrl("api/v1/customers/{id}", cardId);
        }

        #endregion
    }
}
