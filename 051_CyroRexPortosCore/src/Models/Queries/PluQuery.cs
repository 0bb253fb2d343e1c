/*
 * Bundles sort, include and filter options for querying Plu records; the parameterless form
 * supplies new default sort and include options.
 */
namespace CyroRex.Portos.Core.Models.Queries
{
    using CyroRex.Data.Querying;
    using CyroRex.NData;
    
    public class PluQuery : CyroRex.NData.QueryOptions<PluQueryFilter, Plu>
    {
        public PluQuery() : this(new SortOptions<Plu>(), new IncludeOptions<Plu>()) { }

        public PluQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new PluQueryFilter();
        }
    }
}
