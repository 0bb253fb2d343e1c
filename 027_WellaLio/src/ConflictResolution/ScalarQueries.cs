/*
 * Runs a command's scalar query and casts the result to T, converting it first when T is a
 * nullable value type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace ConflictResolution;

internal static class ScalarQueries
{
    public static async Task<T?> ExecuteScalarWithRetryAsync<T>(
        this System.Data.Common.DbCommand cmd,
        CancellationToken ct)
    {
        var result = await cmd.ExecuteScalarAsync(ct).ConfigureAwait(false);

        var type = Nullable.GetUnderlyingType(typeof(T));

        if (type != null && result != null)
        {
            // For T = int?, a long 5 becomes int 5 and DBNull becomes null, so the cast succeeds.
            result = result is DBNull ? null : System.Convert.ChangeType(result, type, System.Globalization.CultureInfo.CurrentCulture);
        }

        return (T?)result;
    }
}
