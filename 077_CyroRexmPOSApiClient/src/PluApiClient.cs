/*
 * Wraps the PLU resource under api/v1/plus in asynchronous list, fetch, create, update and delete
 * calls. Every method checks its arguments, builds a URL, asks the shared IPortosApiClient for a
 * request of the matching HTTP verb, then chains SetAuthorize, SendAsync with the caller's token
 * and EnsureResponseDataAsync, returning that task without awaiting it. The only state is the
 * readonly api reference, so calls don't depend on each other or on their order. Argument errors
 * are thrown synchronously, before any task exists.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.ApiClient.Helpers;

namespace CyroRex.mPOS.ApiClient
{
    public sealed class PluApiClient
    {
        readonly IPortosApiClient api;

        /// <summary>
        /// Internal, so only code in this assembly can create the client; the given api is stored
        /// as is, without a null check.
        /// </summary>
        internal PluApiClient(IPortosApiClient api)
        {
            this.api = api;
        }


        public Task<QueryResultDto<PluDto>> GetAll(CancellationToken cancellationToken)
        {
            // Delegates to the query overload with a fresh PluQuery, so that type's default
            // settings decide what the list holds.
            return GetAll(new PluQuery(), cancellationToken);
        }

        public Task<QueryResultDto<PluDto>> GetAll(PluQuery query, CancellationToken cancellationToken)
        {
            // Rejected here, before the URL is built, so a null query never reaches ApiUrlHelper.
            if (query is null)
                throw new ArgumentNullException(nameof(query));

            var url = ApiUrlHelper.GetResourcesUrl("api/v1/plus", query);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<PluDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<PluDto> Get(string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            var url = GetPluUrl(id);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<PluDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<PluDto> Create(PluDto plu, CancellationToken cancellationToken)
        {
            if (plu is null) { throw new ArgumentNullException(nameof(plu)); }

            // Posts to the fixed collection path rather than an id path, so the plu body is the
            // only input that varies.
            return api.CreatePostRequest("api/v1/plus", plu)
                .SetAuthorize()
                .SendAsync<PluDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<PluDto> Update(string id, PluDto plu, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }
            if (plu is null) { throw new ArgumentNullException(nameof(plu)); }

            var url = GetPluUrl(id);
            return api.CreatePutRequest(url, plu)
                .SetAuthorize()
                .SendAsync<PluDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }
        public Task<PluDto> Delete(string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            var url = GetPluUrl(id);
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<PluDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }


        static string GetPluUrl(string id)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            return ApiUrlHelper.GetResourceUrl("api/v1/plus/{id}", id);
        }
    }
}
