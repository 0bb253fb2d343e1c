/*
 * Unwraps a count result's total as a plain int and throws InvalidOperationException when the
 * total is absent.
 */
using System;
using WellaLio.Core.Data.Queries;

namespace WellaLio.Storage.Indexing.Extensions;

internal static class QueryCountResultExtensions
{
    public static int EnsureTotalCount(this QueryCountResult self)
    {
        if (!self.TotalCount.HasValue)
        {
            throw new InvalidOperationException($"Total count value is missing in given {nameof(QueryCountResult)}.");
        }
        return self.TotalCount.Value;
    }
}
