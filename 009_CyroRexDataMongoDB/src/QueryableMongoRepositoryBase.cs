/*
 * Exposes a MongoDB repository as an IQueryable of models: at construction the LINQ query over the
 * base collection's DTO documents is passed through the mapping provider's Map, and the IQueryable
 * and enumeration members delegate to the resulting model query. A second class covers the case
 * where the model and DTO types coincide.
 */
namespace CyroRex.Data.MongoDB {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using global::MongoDB.Driver;
    using CyroRex.Data.MongoDB.Extensions;

    public abstract class QueryableMongoRepositoryBase<TModel, TDtoModel> : MongoRepositoryBase<TModel, TDtoModel>, IQueryable<TModel>
        where TModel : class
        where TDtoModel : class {
        private readonly IQueryableTypePairMappingProvider<TModel, TDtoModel> mappingProvider;

        /// <summary>
        /// Query root over the raw DTO documents. The mapped model query is built on it.
        /// </summary>
        private readonly IQueryable<TDtoModel> queryableDataSource;

        private readonly IQueryable<TModel> queryable;

        public QueryableMongoRepositoryBase(string connectionString, string collectionName,
            IQueryableTypePairMappingProvider<TModel, TDtoModel> mappingProvider) : this(new MongoUrl(connectionString),
            collectionName, mappingProvider) { }

        public QueryableMongoRepositoryBase(MongoUrl mongoUrl, string collectionName,
            IQueryableTypePairMappingProvider<TModel, TDtoModel> mappingProvider) : base(mongoUrl, collectionName,
            mappingProvider) {
            // The base constructor receives the same provider, but this class keeps the
            // queryable-capable interface it needs for Map.
            if (mappingProvider == null) {
                throw new ArgumentNullException(nameof(mappingProvider));
            }

            this.mappingProvider = mappingProvider;
            // The model query is built once here and shared by every later query and enumeration
            // of this repository.
            this.queryableDataSource = base.Collection.AsQueryable();
            this.queryable = mappingProvider.Map(queryableDataSource);
        }

        /// <summary>
        /// ElementType, Expression and Provider describe the mapped model query that the
        /// enumerators return.
        /// </summary>
        Type IQueryable.ElementType => this.queryable.ElementType;

        Expression IQueryable.Expression => this.queryable.Expression;

        IQueryProvider IQueryable.Provider => this.queryable.Provider;

        protected IQueryable<TModel> AsQueryableInternal() => AsQueryableInternal(Pagination.None);

        /// <summary>
        /// Applies the Filter extension with the given pagination to the mapped query; the
        /// parameterless overload passes Pagination.None.
        /// </summary>
        protected IQueryable<TModel> AsQueryableInternal(Pagination pagination) => queryable.Filter(pagination);

        /// <summary>
        /// Returns a fresh AsQueryable over the collection on each call rather than the
        /// queryableDataSource field.
        /// </summary>
        public IQueryable<TDtoModel> GetQueryableDataSource() => base.Collection.AsQueryable();

        private IEnumerable<TModel> GetEnumerator() => queryable;

        /// <summary>
        /// Enumerating the repository executes the mapped model query.
        /// </summary>
        IEnumerator<TModel> IEnumerable<TModel>.GetEnumerator() => queryable.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => queryable.GetEnumerator();
    }

    /// <summary>
    /// For models stored as themselves; both constructors forward to the two-type base with TModel
    /// as the DTO type.
    /// </summary>
    public abstract class QueryableMongoRepositoryBase<TModel> : QueryableMongoRepositoryBase<TModel, TModel> where TModel : class {
        public QueryableMongoRepositoryBase(MongoUrl mongoUrl, string collectionName,
            IQueryableTypePairMappingProvider<TModel, TModel> mappingProvider) : base(mongoUrl, collectionName,
            mappingProvider) { }

        public QueryableMongoRepositoryBase(string connectionString, string collectionName,
            IQueryableTypePairMappingProvider<TModel, TModel> mappingProvider) : base(connectionString, collectionName, mappingProvider) {}
    }
}
