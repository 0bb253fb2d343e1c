/*
 * Bundles sorting, includes and a filter for querying stock transfers. Each construction installs
 * a new StockTransferQueryFilter, and the parameterless form starts with empty sort and include
 * options.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferQuery : CyroRex.NData.QueryOptions<StockTransferQueryFilter, StockTransfer>
    {
        public StockTransferQuery() : this(new SortOptions<StockTransfer>(), new IncludeOptions<StockTransfer>())
        {
        }

        public StockTransferQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new StockTransferQueryFilter();
        }
    }
}
