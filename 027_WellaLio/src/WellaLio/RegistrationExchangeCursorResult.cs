/*
 * Holds a page of pointers to registration exchanges together with the count and the total count.
 * It can resolve every pointer at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace WellaLio
{
    public sealed class RegistrationExchangeCursorResult : CursorResult<IRegistrationRecordExchangePointer, RegistrationRecordExchange>
    {
        public RegistrationExchangeCursorResult(IReadOnlyList<IRegistrationRecordExchangePointer> items)
            : base(items)
        {
        }

        public RegistrationExchangeCursorResult(
               IReadOnlyList<IRegistrationRecordExchangePointer> items,
               int count,
               int? totalCount)
            : base(items, count, totalCount)
        {
        }

        public async Task<IReadOnlyList<RegistrationRecordExchange>> FetchAll(CancellationToken cancellationToken)
        {
            // ToArray starts every FetchAsync call immediately, so all fetches run concurrently
            // rather than one after another.
            var results = Items.Select(item => item.FetchAsync(cancellationToken)).ToArray();

            // Results come back in the same order as Items. If any fetch fails, awaiting rethrows
            // its exception and no results are returned.
            return await Task.WhenAll(results).ConfigureAwait(false);
        }

        public static RegistrationExchangeCursorResult From(
               QueryResult<IRegistrationRecordExchangePointer> queryResult)
        {
            if (queryResult is null)
            {
                throw new ArgumentNullException(nameof(queryResult));
            }

            // Passes the query result's items and both counts to the base constructor unchanged.
            return new RegistrationExchangeCursorResult(
                    queryResult.Items,
                    queryResult.Count,
                    queryResult.TotalCount);
        }
    }
}
