/*
 * Bundles sort, include and filter options for querying StockTaking records.
 */
namespace CyroRex.Portos.Core.Models.Queries
{
    using CyroRex.Data.Querying;
    using CyroRex.NData;
    
    public class StockTakingQuery : CyroRex.NData.QueryOptions<StockTakingQueryFilter, StockTaking>
    {
        public StockTakingQuery() : this(new SortOptions<StockTaking>(), new IncludeOptions<StockTaking>()) { }

        public StockTakingQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            // Filter is set only after the base constructor has taken the sort and include
            // options, so every instance starts with a new filter.
            Filter = new StockTakingQueryFilter();
        }
    }
}
