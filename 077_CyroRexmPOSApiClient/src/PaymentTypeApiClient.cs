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
    /// Client for payment types, which are keyed by a byte number under api/v1/paymenttypes.
    /// </summary>
    public sealed class PaymentTypeApiClient
    {
        private readonly IPortosApiClient api;

        internal PaymentTypeApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #region Read

        /// <summary>
        /// Gets multiple <see cref="PaymentTypeDto"/>.
        /// </summary>
        public Task<QueryResultDto<PaymentTypeDto>> GetAll(CancellationToken cancellationToken)
        {
            // Uses the default PaymentTypeQuery.
            return GetAll(new PaymentTypeQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets multiple <see cref="PaymentTypeDto"/>.
        /// </summary>
        public Task<QueryResultDto<PaymentTypeDto>> GetAll(PaymentTypeQuery query, CancellationToken cancellationToken)
        {
            if (query is null)
                throw new ArgumentNullException(nameof(query));

            var url = ApiUrlHelper.GetResourcesUrl("api/v1/paymenttypes", query);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<PaymentTypeDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets a <see cref="PaymentTypeDto"/>.
        /// Returns <b>NULL</b> if the <see cref="PaymentTypeDto"/> is not found.
        /// </summary>
        /// <param name="number">The number of the <see cref="PaymentTypeDto"/> to be loaded.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The <see cref="PaymentTypeDto"/> entity matching the provided number or <b>NULL</b> if it is not found.</returns>
        public Task<PaymentTypeDto> Get(byte number, CancellationToken cancellationToken)
        {
            // A byte number can't be null, so there is no guard. It is formatted with ToString, so
            // 7 becomes the path segment 7, and any value from 0 to 255 is accepted here.
            var url = ApiUrlHelper.GetResourceUrl("api/v1/paymenttypes/{id}", number.ToString());

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<PaymentTypeDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Create

        /// <summary>
        /// Creates a new <see cref="PaymentTypeDto" />.
        /// </summary>
        /// <param name="paymentType">The <see cref="PaymentTypeDto" /> entity to be created.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The created <see cref="PaymentTypeDto" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="paymentType" /> is null.</exception>
        public Task<PaymentTypeDto> Create(PaymentTypeDto paymentType, CancellationToken cancellationToken)
        {
            if (paymentType is null)
                throw new ArgumentNullException(nameof(paymentType));

            return api.CreatePostRequest("api/v1/paymenttypes", paymentType)
                .SetAuthorize()
                .SendAsync<PaymentTypeDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Update

        /// <summary>
        /// Updates an existing <see cref="PaymentTypeDto" />.
        /// </summary>
        /// <param name="number">The number of the <see cref="PaymentTypeDto" /> to be updated.</param>
        /// <param name="paymentType">The <see cref="PaymentTypeDto" /> entity to be updated.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The updated <see cref="PaymentTypeDto" />.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="paymentType" /> is null.</exception>
        public Task<PaymentTypeDto> Update(byte number, PaymentTypeDto paymentType, CancellationToken cancellationToken)
        {
            // Only the body is checked; the byte number is always a valid route value.
            if (paymentType is null)
                throw new ArgumentNullException(nameof(paymentType));

            // The number in the route, not any number in the body, selects the record to update.
            var url = ApiUrlHelper.GetResourceUrl("api/v1/paymenttypes/{id}", number.ToString());

            return api.CreatePutRequest(url, paymentType)
                .SetAuthorize()
                .SendAsync<PaymentTypeDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Delete

        /// <summary>
        /// Deletes an existing <see cref="PaymentTypeDto" />.
        /// </summary>
        /// <param name="number">The number of the <see cref="PaymentTypeDto" /> to be deleted.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The deleted <see cref="PaymentTypeDto" />.</returns>
        public Task<PaymentTypeDto> Delete(byte number, CancellationToken cancellationToken)
        {
            // No guard is needed because any byte produces a non-empty route segment.
            var url = ApiUrlHelper.GetResourceUrl("api/v1/paymenttypes/{id}", number.ToString());

            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<PaymentTypeDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion
    }
}
