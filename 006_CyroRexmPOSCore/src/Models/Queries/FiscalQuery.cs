/*
 * Builds a fiscal query with a new FiscalQueryFilter as its filter; without arguments the sort and
 * include options start empty.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class FiscalQuery : CyroRex.NData.QueryOptions<FiscalQueryFilter, Fiscal>
    {
        public FiscalQuery() : this(new SortOptions<Fiscal>(), new IncludeOptions<Fiscal>()) { }

        public FiscalQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new FiscalQueryFilter();
        }
    }
}
