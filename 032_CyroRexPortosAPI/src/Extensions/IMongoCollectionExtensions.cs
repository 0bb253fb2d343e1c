/*
 * Adds whole-collection shortcuts for MongoDB. RemoveAll deletes every document using an empty
 * filter, and FindAll loads every document into a list synchronously, so the whole collection is
 * read into memory.
 */
using System.Threading;
using MongoDB.Driver;

namespace CyroRex.Portos.API.Extensions
{
    internal static class IMongoCollectionExtensions
    {
        public static DeleteResult RemoveAll<TDocument>(this IMongoCollection<TDocument> collection)
        {
            return collection.DeleteMany(FilterDefinition<TDocument>.Empty);
        }

        public static System.Collections.Generic.IEnumerable<TDocument> FindAll<TDocument>(this IMongoCollection<TDocument> collection)
        {
            return collection.Find(FilterDefinition<TDocument>.Empty).ToList(default(CancellationToken));
        }
    }
}
