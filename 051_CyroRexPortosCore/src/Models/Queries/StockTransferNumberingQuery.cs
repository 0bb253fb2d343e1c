/*
 * Bundles sort, include and filter options for querying StockTransferNumbering records.
 */
namespace CyroRex.Portos.Core.Models.Queries
{
    using CyroRex.Data.Querying;
    using CyroRex.NData;

    public class StockTransferNumberingQuery : CyroRex.NData.QueryOptions<StockTransferNumberingQueryFilter, StockTransferNumbering>
    {
        /// <summary>
        /// Chains to the two-argument constructor with new default sort and include options, so
        /// both forms end with a new StockTransferNumberingQueryFilter in Filter.
        /// </summary>
        public StockTransferNumberingQuery() : this(new SortOptions<StockTransferNumbering>(), new IncludeOptions<StockTransferNumbering>()) { }

        public StockTransferNumberingQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new StockTransferNumberingQueryFilter();
        }
    }
}
