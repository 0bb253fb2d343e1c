/*
 * Builds an order query whose filter is a new OrderQueryFilter; the empty constructor adds empty
 * sort and include options.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class OrderQuery : CyroRex.NData.QueryOptions<OrderQueryFilter, Order>
    {
        public OrderQuery() : this(new SortOptions<Order>(), new IncludeOptions<Order>()) { }

        public OrderQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new OrderQueryFilter();
        }
    }
}
