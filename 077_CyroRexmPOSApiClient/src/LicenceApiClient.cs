using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs;
using CyroRex.mPOS.ApiClient.Helpers;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.mPOS.ApiClient
{
    /// <summary>
    /// Licence calls are sent without SetAuthorize, which suggests they are meant to work before
    /// any licence-bound session exists.
    /// </summary>
    public sealed class LicenceApiClient
    {
        private readonly IPortosApiClient api;

        internal LicenceApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        /// <summary>
        /// Gets the <see cref="LicenceDto" /> to identify if is valid.
        /// </summary>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The <see cref="LicenceDto" />.</returns>
        public Task<LicenceDto> Get(CancellationToken cancellationToken)
        {
            // This request carries no authorization, unlike the other clients.
            return api.CreateGetRequest("api/v1/licence")
                .SendAsync<LicenceDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets the licence request code.
        /// </summary>
        /// <param name="request">The licence request.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The request code.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="request" /> is null.</exception>
        public Task<string> GetRequestCode(ProductLicenceRequest request, CancellationToken cancellationToken)
        {
            if (request is null)
                throw new ArgumentNullException(nameof(request));

            // The request is converted to its DTO form, so the null check above has to run first
            // to fail with a clear argument error.
            var requestDto = new ProductLicenceRequestDto(request);

            // The server answers with a plain string code, which is deserialized as string.
            return api.CreatePostRequest("api/v1/licence/getrequestcode", requestDto)
                .SendAsync<string>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Activates the product licence.
        /// </summary>
        /// <param name="activation">The licence request.</param>
        /// <param name="cancellationToken">Token used to cancel an active operation.</param>
        /// <returns>The <see cref="LicenceDto" />.</returns>
        public Task<LicenceDto> Activate(ProductLicenceActivation activation, CancellationToken cancellationToken)
        {
            // The activation is not null-checked here; whether a null value fails depends on the
            // ProductLicenceActivationDto constructor.
            var activationDto = new ProductLicenceActivationDto(activation);

            return api.CreatePostRequest("api/v1/licence/activate", activationDto)
                .SendAsync<LicenceDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }
    }
}
