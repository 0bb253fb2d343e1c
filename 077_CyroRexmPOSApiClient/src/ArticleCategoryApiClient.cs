using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.API.Core.DTOs.Queries;
using CyroRex.mPOS.Core.DTOs;
using CyroRex.mPOS.Core.Models.Queries;

namespace CyroRex.mPOS.ApiClient
{
    /// <summary>
    /// Wraps the article category endpoints; every call sends the authorization header and waits
    /// for response data.
    /// </summary>
    public sealed class ArticleCategoryApiClient
    {
        private readonly IPortosApiClient api;

        #region Constructors

        /// <summary>
        /// Only created inside this library, which shares one IPortosApiClient across all resource
        /// clients.
        /// </summary>
        internal ArticleCategoryApiClient(IPortosApiClient api)
        {
            this.api = api;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets a collection of ArticleCategoryDtos as a page.
        /// </summary>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the ArticleCategory collection and their cursors.</returns>
        public Task<QueryResultDto<ArticleCategoryDto>> GetAll(CancellationToken cancellationToken)
        {
            // A new ArticleCategoryQuery with its default options is used, so this returns the
            // first page as the server defines it.
            return GetAll(new ArticleCategoryQuery(), cancellationToken);
        }

        /// <summary>
        /// Gets a collection of ArticleCategoryDtos as a page.
        /// </summary>
        /// <param name="query">The query options.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>A page with the ArticleCategory collection and their cursors.</returns>
        public Task<QueryResultDto<ArticleCategoryDto>> GetAll(ArticleCategoryQuery query, CancellationToken cancellationToken)
        {
            // The query options are turned into the list URL; paging cursors come back in the
            // QueryResultDto.
            var url = Helpers.ApiUrlHelper.GetResourcesUrl("api/v1/articlecategories", query);

            // EnsureResponseDataAsync turns the sent request into the deserialized DTO, so callers
            // get the data rather than the raw response.
            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<QueryResultDto<ArticleCategoryDto>>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Gets an ArticleCategory by the `id`.
        /// </summary>
        /// <param name="id">The Id of the ArticleCategory to fetch.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The ArticleCategory that matches the Id.</returns>
        public Task<ArticleCategoryDto> Get(string id, CancellationToken cancellationToken)
        {
            // A null or empty id is rejected here, before any URL is built or request sent.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            // The id is put into the {id} slot of the template, so one resource URL is shared by
            // Get, Update and Delete.
            var url = GetArticleCategoryUrl(id);

            return api.CreateGetRequest(url)
                .SetAuthorize()
                .SendAsync<ArticleCategoryDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Creates an ArticleCategory.
        /// </summary>
        /// <param name="articleCategory">The ArticleCategory to create.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The created ArticleCategory.</returns>
        public Task<ArticleCategoryDto> Create(ArticleCategoryDto articleCategory, CancellationToken cancellationToken)
        {
            // Only the body is checked; the server sets or checks the remaining fields.
            if (articleCategory == null)
            {
                throw new ArgumentNullException(nameof(articleCategory));
            }

            // Create posts to the collection URL, while Update and Delete use the URL for a single
            // resource.
            return api.CreatePostRequest("api/v1/articlecategories", articleCategory)
                .SetAuthorize()
                .SendAsync<ArticleCategoryDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Updates an ArticleCategory.
        /// </summary>
        /// <param name="id">The ArticleCategory id to update.</param>
        /// <param name="articleCategory">The new ArticleCategory.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The updated ArticleCategory.</returns>
        public Task<ArticleCategoryDto> Update(string id, ArticleCategoryDto articleCategory, CancellationToken cancellationToken)
        {
            // Same id rule as Get: null or empty throws before any request is made.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            var url = GetArticleCategoryUrl(id);

            // The DTO is sent as the PUT body, and the server's stored version is returned.
            return api.CreatePutRequest(url, articleCategory)
                .SetAuthorize()
                .SendAsync<ArticleCategoryDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        /// <summary>
        /// Deletes an ArticleCategory.
        /// </summary>
        /// <param name="id">The Id of the ArticleCategory to delete.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>The deleted ArticleCategory.</returns>
        public Task<ArticleCategoryDto> Delete(string id, CancellationToken cancellationToken)
        {
            // Same id rule as Get, so an empty id never turns into a request against the
            // collection URL.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException(nameof(id));
            }

            var url = GetArticleCategoryUrl(id);

            // The server returns the deleted category, so the caller can still read what was
            // removed.
            return api.CreateDeleteRequest(url)
                .SetAuthorize()
                .SendAsync<ArticleCategoryDto>(cancellationToken)
                .EnsureResponseDataAsync();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the URL for one category from the template, filling {id} with the given id.
        /// </summary>
        private static string GetArticleCategoryUrl(string id)
        {
            return Helpers.ApiUrlHelper.GetResourceUrl("api/v1/articlecategories/{id}", id);
        }

        #endregion
    }
}
