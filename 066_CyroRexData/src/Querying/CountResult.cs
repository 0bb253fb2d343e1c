/*
 * Immutable result of a count query, tying the count to the options that produced it and to an
 * optional total.
 */
using System;

namespace CyroRex.Data.Querying
{
    public class CountResult<TModel> : ICountResult<TModel>, ICountResult
        where TModel : class
    {
        public CountResult(ICountOptions<TModel> query, long count, long? totalCount = default)
        {
            // Rejects negative counts and counts above a known total: count 5 with total 3 throws,
            // while a missing total skips the upper check.
            if (count < 0 || (totalCount.HasValue && count > totalCount))
                throw new ArgumentOutOfRangeException(nameof(count), count, "Incorrect value.");

            Query = query ?? throw new ArgumentNullException(nameof(query));
            Count = count;
            TotalCount = totalCount;
        }

        public Type ModelType => typeof(TModel);

        public long Count { get; }

        public long? TotalCount { get; }

        public ICountOptions<TModel> Query { get; }

        ICountOptions ICountResult.Query => Query;
    }
}
