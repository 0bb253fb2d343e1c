/*
 * Exposes the article category endpoint of the shared API client as domain models. The constructor
 * keeps the category client taken from the injected client, and the query method passes the
 * caller's query through and converts each returned item.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using CyroRex.Portos.Link.Infrastructure.Services.API;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.ApiClient;

namespace CyroRex.Portos.Link.Modules.API.Services {
    internal class ArticleCategoryService : IArticleCategoryService {

        private readonly ArticleCategoryApiClient articleCategories;


        public ArticleCategoryService(PortosClient apiClient) {
            if (apiClient == null) {
                throw new ArgumentNullException(nameof(apiClient));
            }

            this.articleCategories = apiClient.ArticleCategories;
        }


        public async Task<ArticleCategory[]> GetAll(ArticleCategoryQuery query, CancellationToken cancellationToken) {
            if (query == null) {
                throw new ArgumentNullException(nameof(query));
            }

            // Only the Items of the response are used. Each item is mapped with ToModel into a new
            // array, in the order the server returned them.
            return (await this.articleCategories.GetAll(query, cancellationToken).ConfigureAwait(false)).Items.Select(i => i.ToModel()).ToArray();
        }


    }
}
