using Microsoft.AspNetCore.Http;
using Microsoft.Net.Http.Headers;

namespace WellaLio.API;

public static class HeaderDictionaryExtensions
{
    /// <summary>
    /// Describes the page within the whole result: a page of 10 from 20 of 57 items is "items 20-29/57", an
    /// empty page is "items */57", and an unknown total is "*".
    /// </summary>
    public static void AddContentRange(this IHeaderDictionary headers, Pagination pagination, int? totalCount)
    {
        var total = totalCount?.ToString() ?? "*";
        var count = totalCount ?? int.MaxValue;
        var end = Math.Min(pagination.Take is int take ? pagination.Skip + take : count, count) - 1;
        headers[HeaderNames.ContentRange] = end < pagination.Skip
            ? $"items */{total}"
            : $"items {pagination.Skip}-{end}/{total}";
    }
}
