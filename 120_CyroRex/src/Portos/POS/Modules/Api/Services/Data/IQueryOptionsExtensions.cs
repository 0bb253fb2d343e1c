/*
 * Serializes query options into a query string with QueryHelper, turning on SortParameters and
 * setting the sort format to the default SortOptionsSerializationFormat value.
 */
using CyroRex.NData;
using CyroRex.NData.WebApiCore.Helpers;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data {
    internal static class IQueryOptionsExtensions {
        public static string GetQueryString(this IQueryOptions query) {
            var parametersSerializerOptions = new QueryOptionsStringSerializationOptions() {
                SortParameters = true
            };
            parametersSerializerOptions.Sort.Format = default(SortOptionsSerializationFormat);

            return QueryHelper.ToQueryString(query, parametersSerializerOptions);
        }
    }
}
