using System.Collections.Generic;

namespace CyroRex.Portos.API.Core.DTOs.Queries
{
    /// <summary>
    /// One page of a query's items with the counts of <see cref="QueryCountResultDto"/>.
    /// </summary>
    public class QueryResultDto<T> : QueryCountResultDto
    {
        public List<T> Items { get; set; }
    }
}
