/*
 * Unwraps the total count of a query count result, and throws InvalidOperationException when the
 * result has no total rather than returning a default.
 */
#nullable enable
using System;

namespace ConflictResolution
{
    internal static class QueryCountExtensions
    {
        public static int GetTotalCount(this WellaLio.QueryCountResult result)
        {
            if (!result.TotalCount.HasValue)
            {
                throw new InvalidOperationException(Messages.Strings.TotalCountNotAvailable());
            }
            return result.TotalCount.Value;
        }
    }
}
