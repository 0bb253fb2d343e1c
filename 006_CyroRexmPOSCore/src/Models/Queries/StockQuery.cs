/*
 * Bundles Stock sort and include options with a StockQueryFilter made by its parameterless
 * constructor, so that filter gets the no-op operation provider whatever is passed.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;

using System.Linq.Expressions;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockQuery : CyroRex.NData.QueryOptions<StockQueryFilter, Stock>
    {
        public StockQuery()
            : this(new SortOptions<Stock>(), new IncludeOptions<Stock>())
        { }

        public StockQuery(ISortOptions sort, IIncludeOptions include)
            : base(sort, include)
        {
            Filter = new StockQueryFilter();
        }
    }
}
