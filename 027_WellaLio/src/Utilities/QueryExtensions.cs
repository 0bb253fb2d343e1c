/*
 * Projection helpers for QueryResult that map each item and carry Count and TotalCount over
 * unchanged, so paging figures survive the mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Diagnostics;
using WellaLio;

namespace Utilities;

internal static class QueryExtensions
{
    /// <summary>
    /// Rejects null arguments, then maps every item synchronously into a read-only collection.
    /// </summary>
    public static QueryResult<TTo> Select<TFrom, TTo>(this QueryResult<TFrom> queryResult, Func<TFrom, TTo> selector)
    {
        if (queryResult == null)
        {
            ThrowHelper.ThrowArgumentNullException(nameof(queryResult));
        }

        if (selector == null)
        {
            ThrowHelper.ThrowArgumentNullException(nameof(selector));
        }

        return new(queryResult.Items.Select(selector).ToReadOnlyCollection(), queryResult.Count, queryResult.TotalCount);
    }
    /// <summary>
    /// Awaits each selector call before starting the next, so items are mapped one at a time and
    /// the output keeps the input order.
    /// </summary>
    public static async Task<QueryResult<T1>> Select<T0, T1>(this QueryResult<T0> queryResult, Func<T0, Task<T1>> selector)
    {
        if (selector == null)
        {
            ThrowHelper.ThrowArgumentNullException(nameof(selector));
        }

        var items = new List<T1>(queryResult.Items.Count);

        for (int i = 0; i < queryResult.Items.Count; i++)
        {
            T0 item = queryResult.Items[i];
            var newItem = await selector(item).ConfigureAwait(false);

            items.Add(newItem);
        }

        return new(items, queryResult.Count, queryResult.TotalCount);
    }
}
