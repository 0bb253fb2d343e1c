/*
 * Bundles StockTaking sort and include options with a StockTakingQueryFilter made by its
 * parameterless constructor, so that filter gets the no-op operation provider whatever is passed.
 */
using System.Linq.Expressions;

using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTakingQuery : CyroRex.NData.QueryOptions<StockTakingQueryFilter, StockTaking>
    {
        public StockTakingQuery()
            : this(new SortOptions<StockTaking>(), new IncludeOptions<StockTaking>())
        { }

        public StockTakingQuery(ISortOptions sort, IIncludeOptions include)
            : base(sort, include)
        {
            Filter = new StockTakingQueryFilter();
        }
    }
}
