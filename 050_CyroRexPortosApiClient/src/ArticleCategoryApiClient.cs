/*
 * Wraps the article-category endpoints in typed async calls. Each public method builds a relative
 * URL (the collection route, with query values added for listing, or the item route with the id
 * filled in) and creates a request through the shared IPortosApiClient. It marks the request as
 * authorized, sends it with the caller's token, and unwraps the typed response data. The class
 * keeps only the injected api reference and is created by internal code.
 */
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.Portos.ApiClient.Helpers;
using CyroRex.Portos.Core.DTOs;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.ApiClient;

public sealed class ArticleCategoryApiClient
{
    /// <summary>
    /// Request factory shared by every call; this class adds routes and response types only.
    /// </summary>
    private readonly IPortosApiClient api;

    // Constructors

    internal ArticleCategoryApiClient(IPortosApiClient api)
    {
        this.api = api;
    }

    // Methods

    public Task<QueryResultDto<ArticleCategoryDto>> GetAllAsync(CancellationToken cancellationToken) => GetAllAsync(new ArticleCategoryQuery(), cancellationToken);

    /// <summary>
    /// Turns the query into the collection URL through ApiUrlHelper.GetResourcesUrl and returns the
    /// server's QueryResultDto; the token-only overload passes a new default ArticleCategoryQuery.
    /// </summary>
    public Task<QueryResultDto<ArticleCategoryDto>> GetAllAsync(ArticleCategoryQuery query, CancellationToken cancellationToken)
    {
        var uri = ApiUrlHelper.GetResourcesUrl("api/v2/articlecategories", query);

        return api
            .CreateGetRequest(uri)
            .SetAuthorize(true)
            .SendAsync<QueryResultDto<ArticleCategoryDto>>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<ArticleCategoryDto> GetAsync(string id, CancellationToken cancellationToken)
    {
        // Null and "" throw ArgumentNullException before any request is built; a whitespace id
        // such as "  " passes and is placed into the route.
        if (string.IsNullOrEmpty(id))
            throw new ArgumentNullException(nameof(id));

        var url = GetArticleCategoryUrl(id);

        return api
            .CreateGetRequest(url)
            .SetAuthorize(true)
            .SendAsync<ArticleCategoryDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<ArticleCategoryDto> CreateAsync(ArticleCategoryDto articleCategory, CancellationToken cancellationToken)
    {
        if (articleCategory is null)
            throw new ArgumentNullException(nameof(articleCategory));


        // POST goes to the collection route without an id; the result is the category as the
        // server returns it.
        return api
            .CreatePostRequest("api/v2/articlecategories", articleCategory)
            .SetAuthorize(true)
            .SendAsync<ArticleCategoryDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<ArticleCategoryDto> UpdateAsync(string id, ArticleCategoryDto articleCategory, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(id))
            throw new ArgumentNullException(nameof(id));

        var url = GetArticleCategoryUrl(id);

        // PUT to the item URL; the DTO is passed to the request as given.
        return api
            .CreatePutRequest(url, articleCategory)
            .SetAuthorize(true)
            .SendAsync<ArticleCategoryDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    public Task<ArticleCategoryDto> DeleteAsync(string id, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(id))
            throw new ArgumentNullException(nameof(id));

        var url = GetArticleCategoryUrl(id);

        // DELETE also expects a category in the response body, which EnsureResponseDataAsync
        // unwraps.
        return api
            .CreateDeleteRequest(url)
            .SetAuthorize(true)
            .SendAsync<ArticleCategoryDto>(cancellationToken)
            .EnsureResponseDataAsync();
    }

    /// <summary>
    /// Fills the {id} placeholder of the item route; get, update and delete all use it.
    /// </summary>
    private static string GetArticleCategoryUrl(string id) => ApiUrlHelper.GetResourceUrl("api/v2/articlecategories/{id}", id);
}
