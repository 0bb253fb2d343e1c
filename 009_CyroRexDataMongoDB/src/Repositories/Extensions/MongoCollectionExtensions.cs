/*
 * Finds an index description by name. It walks the index listing cursor batch by batch and returns
 * the first document whose name matches.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using CyroRex.Data.MongoDB.Legacy;
using System;

namespace CyroRex.Data.MongoDB.Repositories.Extensions
{
    static class MongoCollectionExtensions
    {
        public static BsonDocument GetIndexByName<TModel>(
            this IMongoIndexManager<TModel> self,
            string indexName)
        {
            if (self == null)
            {
                throw new ArgumentNullException(nameof(self));
            }
            if (string.IsNullOrEmpty(indexName))
            {
                throw new ArgumentException("Value can not be empty.", nameof(indexName));
            }

            var cursor = self.List();
            while (cursor.MoveNext())
            {
                var batch = cursor.Current;
                foreach (var document in batch)
                {
                    var index = document;

                    // The comparison is ordinal and case-sensitive. The first match ends the scan,
                    // so later batches are never read.
                    if (index["name"].AsString == indexName)
                    {
                        return index;
                    }
                }
            }

            // Reached only when no batch holds a match. The message names the collection's full
            // namespace.
            throw new ArgumentException(
                $"Index with name '{indexName}' does not exist on collection '{self.CollectionNamespace.FullName}'.");
        }
    }
}
