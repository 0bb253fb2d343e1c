/*
 * Wraps the PLU resource of the Portos HTTP API under api/v2/plus in typed async calls for
 * listing, reading, creating, updating and deleting. Every call asks the injected IPortosApiClient
 * for a request of the right verb, marks it for authorization, sends it with the caller's token
 * and hands the task through EnsureResponseDataAsync. The id-based calls share GetPluUrl, whose
 * check tests only for null or empty, unlike the whitespace check in the sibling clients.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.ApiClient;

public sealed class PluApiClient
{
    private readonly IPortosApiClient api;

    internal PluApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }
    
    public Task<QueryResultDto<PluDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        return GetAllAsync(new PluQuery(), cancellationToken);
    }

    public Task<QueryResultDto<PluDto>> GetAllAsync(PluQuery query, CancellationToken cancellationToken)
    {
        if(query == null)
            throw new ArgumentNullException(nameof(query));

        var url = ApiUrlHelper.GetResourcesUrl("api/v2/plus", query);
       
        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<QueryResultDto<PluDto>>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Unlike its siblings, this single-item read is named Get, yet it is still asynchronous and
    /// returns the pending task.
    /// </summary>
    public Task<PluDto> Get(string id, CancellationToken cancellationToken)
    {
        var url = GetPluUrl(id);

        return api.CreateGetRequest(url)
                  .SetAuthorize()
                  .SendAsync<PluDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<PluDto> CreateAsync(PluDto plu, CancellationToken cancellationToken)
    {
        if (plu == null)
            throw new ArgumentNullException(nameof(plu));

        return api.CreatePostRequest("api/v2/plus", plu)
                  .SetAuthorize()
                  .SendAsync<PluDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<PluDto> UpdateAsync(string id, PluDto plu, CancellationToken cancellationToken)
    {
        if (plu == null)
            throw new ArgumentNullException(nameof(plu));

        var url = GetPluUrl(id);

        return api.CreatePutRequest(url, plu)
                  .SetAuthorize()
                  .SendAsync<PluDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    public Task<PluDto> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        var url = GetPluUrl(id);

        return api.CreateDeleteRequest(url)
                  .SetAuthorize()
                  .SendAsync<PluDto>(cancellationToken)
                  .EnsureResponseDataAsync();
    }

    /// <summary>
    /// A null or empty id raises ArgumentNullException, while an id of only spaces such as " "
    /// passes the check and goes on to fill the {id} slot.
    /// </summary>
    private static string GetPluUrl(string id)
    {
        if (string.IsNullOrEmpty(id))
            throw new ArgumentNullException(nameof(id));

        return ApiUrlHelper.GetResourceUrl("api/v2/plus/{id}", id);
    }
}
