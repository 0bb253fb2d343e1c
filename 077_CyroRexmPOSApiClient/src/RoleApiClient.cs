/*
 * Exposes the role resource under api/v1/roles through five asynchronous operations: list, get by
 * id, create, update and delete. Each call builds its URL, gets a verb-specific request from the
 * shared IPortosApiClient, chains SetAuthorize, SendAsync and EnsureResponseDataAsync, and hands
 * the resulting task straight back. Id-based calls route through GetRoleUrl, which fills the {id}
 * segment of the template. No state is kept beyond the injected api reference.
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
    public sealed class RoleApiClient
    {
        readonly IPortosApiClient api;

        internal RoleApiClient(IPortosApiClient api)
        {
            this.api = api;
        }


        public Task<QueryResultDto<RoleDto>> GetAll(CancellationToken cancellationToken)
        {
            return GetAll(new RoleQuery(), cancellationToken);
        }

        public Task<QueryResultDto<RoleDto>> GetAll(RoleQuery query, CancellationToken cancellationToken)
        {
            // The query is handed straight to ApiUrlHelper.GetResourcesUrl, which turns it into
            // the list URL for api/v1/roles.
            var url = ApiUrlHelper.GetResourcesUrl("api/v1/roles", query);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<RoleDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<RoleDto> Get(string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            var url = GetRoleUrl(id);
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<RoleDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<RoleDto> Create(RoleDto role, CancellationToken cancellationToken)
        {
            if (role is null) { throw new ArgumentNullException(nameof(role)); }

            return api.CreatePostRequest("api/v1/roles", role)
                .SetAuthorize()
                .SendAsync<RoleDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        public Task<RoleDto> Update(string id, RoleDto role, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }
            // Both checks run before the URL is built, and id is checked first, so an empty id is
            // reported even when role is also null.
            if (role is null) { throw new ArgumentNullException(nameof(role)); }

            var url = GetRoleUrl(id);
            return api.CreatePutRequest(url, role)
                .SetAuthorize()
                .SendAsync<RoleDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }
        public Task<RoleDto> Delete(string id, CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            var url = GetRoleUrl(id);
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<RoleDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }


        static string GetRoleUrl(string id)
        {
            // Repeats the caller's check so the helper also rejects null or empty ids when it is
            // called on its own.
            if (string.IsNullOrEmpty(id)) { throw new ArgumentNullException(nameof(id)); }

            return ApiUrlHelper.GetResourceUrl("api/v1/roles/{id}", id);
        }
    }
}
