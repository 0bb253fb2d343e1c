/*
 * Wraps a page of registration exchange pointers with an optional count and total, and can resolve
 * every pointer into a full exchange. From copies a query result's items and counts, and FetchAll
 * starts every pointer's fetch at once and then waits for all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data.Queries;

namespace WellaLio.Core.Data.Queries
{
	public sealed class RegistrationExchangeCursorResult :
		CursorResult<IRegistrationRecordExchangePointer, RegistrationRecordExchange>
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
			// Task.WhenAll keeps results in the same order as Items. If any fetch fails or is
			// cancelled, the await throws and no partial list is returned. Empty Items yields an
			// empty list.
			var result = (await Task
					.WhenAll(Items.Select(c => c.FetchAsync(cancellationToken)))
					.ConfigureAwait(false));

			return result;
		}

		public static RegistrationExchangeCursorResult From(QueryResult<IRegistrationRecordExchangePointer> queryResult)
		{
			if (queryResult == null)
			{
				throw new ArgumentNullException(nameof(queryResult));
			}

			return new RegistrationExchangeCursorResult(queryResult.Items, queryResult.Count, queryResult.TotalCount);
		}
	}
}
