// Stand-in for the unserved package EFCore.BulkExtensions: only the members the WellaLio core calls.
// BatchDeleteAsync deletes the rows the query selects in one DELETE statement, through EF Core's ExecuteDeleteAsync.
using Microsoft.EntityFrameworkCore;

namespace EFCore.BulkExtensions;

public static class IQueryableBatchExtensions
{
    public static Task<int> BatchDeleteAsync<T>(this IQueryable<T> query, CancellationToken cancellationToken = default)
        where T : class
    {
        return query.ExecuteDeleteAsync(cancellationToken);
    }
}
