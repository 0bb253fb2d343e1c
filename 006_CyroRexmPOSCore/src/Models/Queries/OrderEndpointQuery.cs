/*
 * Builds an order endpoint query with a new OrderEndpointQueryFilter installed after the base
 * constructor runs; the parameterless form passes empty sort and include options.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class OrderEndpointQuery : CyroRex.NData.QueryOptions<OrderEndpointQueryFilter, OrderEndpoint>
    {
        public OrderEndpointQuery() : this(new SortOptions<OrderEndpoint>(), new IncludeOptions<OrderEndpoint>()) { }

        public OrderEndpointQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new OrderEndpointQueryFilter();
        }
    }
}
