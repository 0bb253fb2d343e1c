/*
 * Wraps the user endpoints of the v2 API, with users addressed by user name in the route. Each
 * method builds a URL from the two route templates and sends an authorized request through the
 * shared IPortosApiClient, and a response body is required on every call. Validation runs
 * synchronously, so bad arguments throw before any Task exists.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

public sealed class UserApiClient
{
    private const string apiUsersUrl = "api/v2/users";
    private const string apiUserUrl = "api/v2/users/{id}";

    private readonly IPortosApiClient api;

    internal UserApiClient(IPortosApiClient api)
    {
        this.api = api ?? throw new ArgumentNullException(nameof(api));
    }

    public Task<QueryResultDto<UserProfileDto>> GetAllAsync(CancellationToken cancellationToken)
    {
        // Lists users with a default UserProfileQuery.
        return GetAllAsync(new UserProfileQuery(), cancellationToken);
    }

    /// <summary>
    /// Unlike the ticket client, this overload passes the query to the URL helper without checking
    /// it first.
    /// </summary>
    public Task<QueryResultDto<UserProfileDto>> GetAllAsync(UserProfileQuery query, CancellationToken cancellationToken)
    {
        string url = ApiUrlHelper.GetResourcesUrl(apiUsersUrl, query);

        return api.CreateGetRequest(url)
            .SetAuthorize()
            .SendAsync<QueryResultDto<UserProfileDto>>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<UserProfileDto> GetAsync(string userName, CancellationToken cancellationToken)
    {
        string url = GetUserUrl(userName);

        return api.CreateGetRequest(url)
            .SetAuthorize()
            .SendAsync<UserProfileDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Creates the user with a POST to the collection route, and the stored profile is returned.
    /// </summary>
    public Task<UserProfileDto> CreateAsync(UserCreateUpdateContext user, CancellationToken cancellationToken)
    {
        if (user is null)
        {
            throw new ArgumentNullException(nameof(user));
        }

        return api.CreatePostRequest(apiUsersUrl, user)
            .SetAuthorize()
            .SendAsync<UserProfileDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// The user name in the URL selects the target, and the context in the body carries the new
    /// values, sent with PUT.
    /// </summary>
    public Task<UserProfileDto> UpdateAsync(string userName, UserCreateUpdateContext user, CancellationToken cancellationToken)
    {
        if (user is null)
        {
            throw new ArgumentNullException(nameof(user));
        }

        string url = GetUserUrl(userName);

        return api.CreatePutRequest(url, user)
            .SetAuthorize()
            .SendAsync<UserProfileDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Even a delete must return a profile body, because the response check requires data.
    /// </summary>
    public Task<UserProfileDto> DeleteAsync(string userName, CancellationToken cancellationToken)
    {
        string url = GetUserUrl(userName);

        return api.CreateDeleteRequest(url)
            .SetAuthorize()
            .SendAsync<UserProfileDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// A null, empty or whitespace name throws before the user name is put into the {id}
    /// placeholder.
    /// </summary>
    private static string GetUserUrl(string userName)
    {
        if (string.IsNullOrWhiteSpace(userName))
        {
            throw new ArgumentException($"'{nameof(userName)}' cannot be null or whitespace", nameof(userName));
        }

        return ApiUrlHelper.GetResourceUrl(apiUserUrl, userName);
    }
}
