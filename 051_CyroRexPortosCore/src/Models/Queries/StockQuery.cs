/*
 * Bundles sort, include and filter options for querying Stock records, with new default sort and
 * include options when none are given.
 */
namespace CyroRex.Portos.Core.Models.Queries
{
    using CyroRex.Data.Querying;
    using CyroRex.NData;

    public class StockQuery : CyroRex.NData.QueryOptions<StockQueryFilter, Stock>
    {
        public StockQuery() : this(new SortOptions<Stock>(), new IncludeOptions<Stock>()) { }

        public StockQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new StockQueryFilter();
        }
    }
}
