/*
 * Runs a scalar query and adapts the boxed result to T, chiefly so that nullable value types can
 * be requested.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Storage.Indexing.Extensions
{
    internal static class DbCommandExtensions
    {
        public static async Task<T> ExecuteScalarAsync<T>(this DbCommand self, CancellationToken cancellationToken)
        {
            var result = await self.ExecuteScalarAsync(cancellationToken).ConfigureAwait(false);

            // For T = int?, a stored 5 that comes back as long is converted to int before the
            // cast, because unboxing a long as int? throws; DBNull becomes null.
            var underlyingType = Nullable.GetUnderlyingType(typeof(T));
            if (underlyingType != null && result != null)
            {
                result = result is DBNull ? null : Convert.ChangeType(result, underlyingType, CultureInfo.CurrentCulture);
            }

            return (T)result;
        }
    }
}
