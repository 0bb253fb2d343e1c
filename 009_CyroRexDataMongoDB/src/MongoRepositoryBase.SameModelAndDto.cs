/*
 * Specializes MongoRepositoryBase for the case where both of its type arguments are the same
 * TModel; the string constructor parses the connection string into a MongoUrl and defers to the
 * other one.
 */
namespace CyroRex.Data.MongoDB {
    using global::MongoDB.Driver;
    using CyroRex.Data.MongoDB.NData;
    using CyroRex.NData;

    public abstract class MongoRepositoryBase<TModel> : MongoRepositoryBase<TModel, TModel> where TModel: class {
        public MongoRepositoryBase(string connectionString, string collectionName,
            ITypePairMappingProvider<TModel, TModel> mappingProvider) : this(new MongoUrl(connectionString), collectionName, mappingProvider) {}

        public MongoRepositoryBase(MongoUrl mongoUrl, string collectionName,
            ITypePairMappingProvider<TModel, TModel> mappingProvider) : base(mongoUrl, collectionName, mappingProvider) {}
    }
}
