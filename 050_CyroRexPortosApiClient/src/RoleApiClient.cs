 /*
  * Gives typed async access to the role resource of the Portos HTTP API at api/v2/roles. Each
  * method builds a relative URL, gets a request of the matching verb from the injected
  * IPortosApiClient, marks it for authorization and sends it with the caller's cancellation token.
  * It returns the task from EnsureResponseDataAsync without awaiting it. Get, update and delete
  * address a role by id through GetRoleUrl, and the create and update calls reject a null DTO
  * first.
  */
 using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.ApiClient;

public sealed class RoleApiClient
{
    private readonly IPortosApiClient api;

    internal RoleApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    /// <summary>
    /// Uses a new RoleQuery, so the listing carries only the defaults that object holds.
    /// </summary>
    public Task<QueryResultDto<RoleDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new RoleQuery(), cancellationToken);
    }

    public Task<QueryResultDto<RoleDto>> GetAllAsync(RoleQuery query, CancellationToken cancellationToken)
    {
        var url = ApiUrlHelper.GetResourcesUrl("api/v2/roles", query);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<QueryResultDto<RoleDto>>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<RoleDto> GetAsync(string id, CancellationToken cancellationToken)
    {
        var url = GetRoleUrl(id);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<RoleDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<RoleDto> CreateAsync(RoleDto role, CancellationToken cancellationToken)
    {
        if (role == null)
            throw new ArgumentNullException(nameof(role));

        return api.CreatePostRequest("api/v2/roles", role)
                  .SetAuthorize()
                  .SendAsync<RoleDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// The id picks the URL and the role is sent as the PUT body. The null check runs first, so a
    /// null role throws ArgumentNullException even when the id is also invalid.
    /// </summary>
    public Task<RoleDto> UpdateAsync(string id, RoleDto role, CancellationToken cancellationToken)
    {
        if (role == null)
            throw new ArgumentNullException(nameof(role));

        var url = GetRoleUrl(id);

        return api.CreatePutRequest(url, role)
                  .SetAuthorize()
                  .SendAsync<RoleDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<RoleDto> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        var url = GetRoleUrl(id);

        return api.CreateDeleteRequest(url)
                  .SetAuthorize()
                  .SendAsync<RoleDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Rejects null, empty and whitespace-only ids with ArgumentException before any request is
    /// created, so a call like GetAsync("", token) throws at the call rather than from the awaited
    /// task.
    /// </summary>
    private static string GetRoleUrl(string id)
    {
        if (string.IsNullOrWhiteSpace(id))
            throw new ArgumentException($"'{nameof(id)}' cannot be null or whitespace", nameof(id));

        return ApiUrlHelper.GetResourceUrl("api/v2/roles/{id}", id);
    }
}
