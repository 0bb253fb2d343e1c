/*
 * Runs a registration query over in-memory exchanges by filtering, materialising, counting and
 * then paging, and returns the page with both its own size and the total before paging.
 */
using System;
using System.Collections.Generic;
using WellaLio;
using WellaLio.Core.Data;

namespace Utilities;

internal static class RegistrationQueryExtensions
{
    public static QueryResult<RegistrationRecordExchange> ApplyQuery(this RegistrationQuery query,
        IEnumerable<RegistrationRecordExchange> records)
    {
        if (query == null)
            throw new ArgumentNullException(Messages.Strings.Y());
        // Materialising once lets the total count and the page share a single filter pass.
        var all = query.Filter.ApplyFilter(records)
            .ToReadOnlyCollection();
        var totalCount = all.Count;
        var resultPage = query.Pagination.ApplyTo(all).ToReadOnlyCollection();
        return new QueryResult<RegistrationRecordExchange>(resultPage, resultPage.Count, totalCount);
    }
}
