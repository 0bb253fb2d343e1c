/*
 * Turns a paged API result into a QueryResult of models, mapping each item with the given factory
 * and keeping the DTO's total count alongside the original query.
 */
using System;
using System.Linq;

using CyroRex.Data.Querying;
using CyroRex.Portos.API.Core.DTOs.Queries;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data {
    internal static class QueryResultDtoExtensions {
        public static QueryResult<TModel> ToQueryResult<TDto, TModel>(this QueryResultDto<TDto> queryResultDto, IQueryOptions<TModel> query, Func<TDto, TModel> factory) where TModel : class {
            if(queryResultDto is null) throw new ArgumentNullException(nameof(queryResultDto));
            if(factory is null) throw new ArgumentNullException(nameof(factory));

            // ToArray runs the factory eagerly, once per item.
            TModel[] items = queryResultDto.Items.Select(factory).ToArray();
            return new QueryResult<TModel>(query, items, queryResultDto.TotalCount);
        }
    }
}
