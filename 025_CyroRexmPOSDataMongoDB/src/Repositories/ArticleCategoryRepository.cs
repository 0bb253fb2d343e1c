/*
 * Stores article categories in a MongoDB collection, keyed by their label. Initialize registers
 * the DTO's BSON class map with Label as the document id, which is what lets GetByLabel and
 * DeleteByLabel hand a label straight to the base class's id-based lookup and delete. Every other
 * public method forwards to an internal helper of QueryableMongoRepositoryBase, which also
 * receives the mapping provider for the ArticleCategory and ArticleCategoryDto pair.
 */
namespace CyroRex.mPOS.Data.MongoDB.Repositories
{
    using CyroRex.Data;
    using CyroRex.Data.MongoDB;
    using CyroRex.Data.MongoDB.Helpers;
    using CyroRex.Data.Querying;
    using CyroRex.mPOS.Core.DTOs;
    using CyroRex.mPOS.Core.Interfaces.Repositories;
    using CyroRex.mPOS.Core.Models;
    using global::MongoDB.Bson.Serialization;
    using global::MongoDB.Driver;
    using System.Threading;
    using System.Threading.Tasks;
    using global::MongoDB.Bson.Serialization.IdGenerators;
    using CyroRex.mPOS.Core.Models.Queries;
    using CyroRex.Common.Extensions;
    using System;
    using global::MongoDB.Bson;
    using CyroRex.Data.MongoDB.NData;
    using CyroRex.NData;

    public sealed class ArticleCategoryRepository
        : QueryableMongoRepositoryBase<ArticleCategory, ArticleCategoryDto>, IArticleCategoryRepository
    {
        public ArticleCategoryRepository(string connectionString, string collectionName, IQueryableTypePairMappingProvider<ArticleCategory, ArticleCategoryDto> mappingProvider)
            : base(connectionString, collectionName, mappingProvider)
        {
        }

        protected override void Initialize()
        {
            BsonClassMapHelper.RegisterClassMapIfMissing<ArticleCategoryDto>(cm =>
            {
                cm.AutoMap();
                // Label is stored as the _id field, so two categories can never share a label, and
                // the label is the only key a category has; it cannot be changed on an existing
                // document.
                cm.SetIdMember(cm.GetMemberMap(c => c.Label));
            });

            return;
        }

        public Task<ArticleCategory[]> GetAll(CancellationToken cancellationToken)
            => this.FindAllInternalAsync(cancellationToken);

        public Task<IQueryResult<ArticleCategory>> GetAll(ArticleCategoryQuery query, CancellationToken cancellationToken)
            => this.FindInternalAsync(query, cancellationToken);

        public Task<long> Count(CancellationToken cancellationToken)
            => this.CountInternalAsync(cancellationToken);

        public async Task<long> Count(ArticleCategoryQueryFilter filter, CancellationToken cancellationToken)
        {
            // The filter is wrapped in NData count options, and only the Count field of the
            // returned result is passed back to the caller.
            var result = await this.CountInternalAsync(new CyroRex.NData.CountOptions<ArticleCategory> { Filter = filter }, cancellationToken);
            return result.Count;
        }

        public Task<ArticleCategory> GetByLabel(string label, CancellationToken cancellationToken)
            => this.FindByIdInternalAsync(label, cancellationToken);

        /// <summary>
        /// This tests a predicate on Label instead of using the id helper, but both target the same
        /// stored field.
        /// </summary>
        public Task<bool> ExistsByLabel(string label, CancellationToken cancellationToken)
            => this.AnyInternalAsync(m => m.Label == label, cancellationToken);

        public Task<ArticleCategory> Create(ArticleCategory articleCategory, CancellationToken cancellationToken)
            => this.InsertInternalAsync(articleCategory, cancellationToken);
        
        public Task<ArticleCategory> UpdateOrCreate(ArticleCategory articleCategory, CancellationToken cancellationToken)
            => this.SaveInternalAsync(articleCategory, cancellationToken);

        /// <summary>
        /// The label is passed as the id value, which matches because of the class map set up in
        /// Initialize.
        /// </summary>
        public Task<ArticleCategory> DeleteByLabel(string label, CancellationToken cancellationToken)
            => this.DeleteByIdInternalAsync(label, cancellationToken);
    }
}
