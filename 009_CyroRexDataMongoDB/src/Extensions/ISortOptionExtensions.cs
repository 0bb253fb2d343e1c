/*
 * Turns one sort option into a driver sort definition on its member name, ascending or descending
 * according to its Order. Any other Order value throws NotSupportedException.
 */
using MongoDB.Driver;
using CyroRex.Data.Querying;
using System;
using System.Linq;

namespace CyroRex.Data.MongoDB.Extensions
{
    public static class ISortOptionExtensions
    {
        public static SortDefinition<T> ToSortDefinition<T>(this ISortOption self)
        {
            switch (self.Order)
            {
                case SortOrder.Ascending:
                    return Builders<T>.Sort.Ascending(self.MemberName);
                case SortOrder.Descending:
                    return Builders<T>.Sort.Descending(self.MemberName);
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
