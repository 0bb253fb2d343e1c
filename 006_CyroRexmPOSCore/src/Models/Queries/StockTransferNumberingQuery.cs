/*
 * Bundles sorting, includes and a filter for querying stock transfer numberings. Both constructors
 * install a fresh StockTransferNumberingQueryFilter, and the parameterless one starts with empty
 * sort and include options.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferNumberingQuery : CyroRex.NData.QueryOptions<StockTransferNumberingQueryFilter, StockTransferNumbering>
    {
        public StockTransferNumberingQuery() : this(new SortOptions<StockTransferNumbering>(), new IncludeOptions<StockTransferNumbering>())
        {
        }

        public StockTransferNumberingQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new StockTransferNumberingQueryFilter();
        }
    }
}
