/*
 * Builds a stock-transfer query from sort and include options and gives every new instance its own
 * empty StockTransferQueryFilter.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.Portos.Core.Models.Queries;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class StockTransferQuery : CyroRex.NData.QueryOptions<StockTransferQueryFilter, StockTransfer>
    {
        /// <summary>
        /// Chains to the full constructor with fresh, empty sort and include options typed for
        /// StockTransfer.
        /// </summary>
        public StockTransferQuery()
            : this(new SortOptions<StockTransfer>(), new IncludeOptions<StockTransfer>())
        {
        }

        public StockTransferQuery(ISortOptions sort, IIncludeOptions include)
            : base(sort, include)
        {
            // Replaces the filter on each construction, so queries never share filter state.
            this.Filter = new StockTransferQueryFilter();
        }
    }
}
