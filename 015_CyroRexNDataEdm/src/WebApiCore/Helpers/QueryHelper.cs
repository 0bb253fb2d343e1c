using System;
using System.Collections.Specialized;
using System.Linq;
using CyroRex.Data.Querying;
using CyroRex.NData.Edm.Serializers;

namespace CyroRex.NData.WebApiCore.Helpers
{
    /// <summary>
    /// Writes query options as the query parameters the API reads: the filter's parameters (e.g.
    /// Quantity=gt:5), $sort, $include, $skip and $take.
    /// </summary>
    public static class QueryHelper
    {
        public const string SortParameterName = "$sort";
        public const string IncludeParameterName = "$include";
        public const string SkipParameterName = "$skip";
        public const string TakeParameterName = "$take";

        public static NameValueCollection ToQueryParameters(this IQueryOptions query, QueryOptionsParametersSerializationOptions options)
        {
            // Both arguments are required. A null filter, sort, include or pagination only leaves
            // out its parameters.
            if (query == null) throw new ArgumentNullException(nameof(query));
            if (options == null) throw new ArgumentNullException(nameof(options));

            // The filter's parameters come first, and sort, include and paging are added after
            // them.
            var result = query.Filter != null
                ? QueryFilterSerializer.Serialize(query.Filter, options.Culture)
                : new NameValueCollection();

            if (query.Sort != null && query.Sort.Any())
            {
                // QuerySortOption adds one $sort per option in minimal form, for example "-Name".
                // The other formats add one joined value, for example "Name:asc,Date:desc" in
                // Normal or "Name,-Date" in Minimal.
                if (options.Sort.Format == SortOptionsSerializationFormat.QuerySortOption)
                {
                    foreach (var sortOption in query.Sort)
                    {
                        result.Add(SortParameterName, Serialize(sortOption, SortOptionsSerializationFormat.Minimal));
                    }
                }
                else
                {
                    result.Add(SortParameterName, string.Join(",", query.Sort.Select(i => Serialize(i, options.Sort.Format))));
                }
            }

            if (query.Include != null && query.Include.Any())
            {
                result.Add(IncludeParameterName, string.Join(",", query.Include.Select(i => i.MemberName)));
            }

            if (query.Pagination is { } pagination)
            {
                // Numbers are formatted with the configured culture.
                if (pagination.Skip.HasValue)
                    result.Add(SkipParameterName, pagination.Skip.Value.ToString(options.Culture));

                if (pagination.Take.HasValue)
                    result.Add(TakeParameterName, pagination.Take.Value.ToString(options.Culture));
            }

            return result;
        }

        /// <summary>
        /// The parameters joined as "name=value&amp;..." with both escaped, without a leading "?".
        /// </summary>
        public static string ToQueryString(IQueryOptions query, QueryOptionsStringSerializationOptions options)
        {
            var parameters = query.ToQueryParameters(options);

            // The ordinal sort puts "$include", "$skip" and similar keys before letters.
            var keys = options.SortParameters
                ? parameters.AllKeys.OrderBy(i => i, StringComparer.Ordinal).ToArray()
                : parameters.AllKeys;

            // Repeated keys are read back joined by commas, so two $sort values become
            // "-Name,Date". A null value is written as empty.
            return string.Join("&", keys.Select(key => Uri.EscapeDataString(key) + "=" + Uri.EscapeDataString(parameters[key] ?? string.Empty)));
        }

        private static string Serialize(ISortOption sortOption, SortOptionsSerializationFormat format)
        {
            switch (format)
            {
                case SortOptionsSerializationFormat.Minimal:
                case SortOptionsSerializationFormat.QuerySortOption:
                    return sortOption.Order == SortOrder.Descending ? "-" + sortOption.MemberName : sortOption.MemberName;
                case SortOptionsSerializationFormat.Normal:
                    return sortOption.MemberName + (sortOption.Order == SortOrder.Descending ? ":desc" : ":asc");
                default:
                    // Any format not listed here is rejected.
                    throw new NotSupportedException($"Serialization format '{format}' is not supported.");
            }
        }
    }
}
