/*
 * Adds fluent helpers over driver find and filter objects. Sorting and paging write into the
 * find's Options and return the same fluent. Filters are joined with a logical And, and a filter
 * can be rendered to a BsonDocument with a collection's document serializer and registry.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using CyroRex.Data.Querying;
using System;

namespace CyroRex.Data.MongoDB.Extensions
{
    public static class FilterDefinitionExtensions
    {
        public static IFindFluent<TDocument, TDocument> Sort<TDocument>(
            this IFindFluent<TDocument, TDocument> self,
            ISortOptions sortOpts)
        {
            // Mutates self.Options in place and replaces any sort set earlier. If the model type
            // of the sort options does not fit TDocument, the call throws.
            FindOptionsExtensions.Sort(self.Options, sortOpts);

            return self;
        }

        public static IFindFluent<TDocument, TDocument> Paginate<TDocument>(
            this IFindFluent<TDocument, TDocument> self,
            Pagination? paginationOpts)
        {
            if (paginationOpts != null)
            {
                // This binds to the non-nullable overload below. A null pagination leaves Skip and
                // Limit as they were.
                self.Paginate(paginationOpts.Value);
            }
            return self;
        }

        public static IFindFluent<TDocument, TDocument> Paginate<TDocument>(
            this IFindFluent<TDocument, TDocument> self,
            Pagination paginationOpts)
        {
            self.Options.Paginate(paginationOpts);

            return self;
        }

        public static FilterDefinition<TDocument> And<TDocument>(
            this FilterDefinition<TDocument> self,
            FilterDefinition<TDocument> filter)
        {
            return Builders<TDocument>.Filter.And(self, filter);
        }

        public static BsonDocument Render<TDocument>(
            this FilterDefinition<TDocument> self,
            IMongoCollection<TDocument> collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }
            return self.Render(collection.DocumentSerializer, collection.Settings.SerializerRegistry);
        }
    }
}
