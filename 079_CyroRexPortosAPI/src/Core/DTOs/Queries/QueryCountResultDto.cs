/*
 * Builds a result holding an item count and an optional overall total. The count comes either from
 * a count or query result, or from a known total and pagination settings. The two copying
 * overloads throw ArgumentNullException on a null source.
 */
using System;
using CyroRex.Data;
using CyroRex.Data.Querying;

namespace CyroRex.Portos.API.Core.DTOs.Queries
{
    public class QueryCountResultDto
    {
        public long Count { get; set; }

        public long? TotalCount { get; set; }

        public static QueryCountResultDto Create(ICountResult countResult)
        {
            if(countResult is null)
            {
                throw new ArgumentNullException(nameof(countResult));
            }

            return new QueryCountResultDto()
            {
                Count = countResult.Count,
                TotalCount = countResult.TotalCount
            };
        }

        public static QueryCountResultDto Create(IQueryResult queryResult)
        {
            if(queryResult is null)
            {
                throw new ArgumentNullException(nameof(queryResult));
            }

            return new QueryCountResultDto()
            {
                Count = queryResult.Count,
                TotalCount = queryResult.TotalCount
            };
        }

        public static QueryCountResultDto Create(long totalCount, Pagination pagination)
        {
            uint skip = pagination.Skip ?? 0;
            // With no Take set, the page may run to the end, so the count becomes totalCount minus
            // skip.
            long take = pagination.Take ?? totalCount;
            // With totalCount 25, Skip 20 and Take 10, the count is Min(5, 10) = 5.
            long count = System.Math.Min(totalCount - skip, take);

            return new QueryCountResultDto()
            {
                Count = count,
                TotalCount = totalCount,
            };
        }
    }
}
