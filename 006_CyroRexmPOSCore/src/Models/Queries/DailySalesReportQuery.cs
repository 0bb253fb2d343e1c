/*
 * Sets up a daily sales report query. The parameterless constructor supplies empty sort and
 * include options, and either constructor then installs a fresh report filter built with that
 * filter's parameterless constructor.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class DailySalesReportQuery : CyroRex.NData.QueryOptions<DailySalesReportQueryFilter, DailySalesReport>
    {
        public DailySalesReportQuery() : this(new SortOptions<DailySalesReport>(), new IncludeOptions<DailySalesReport>()) { }

        public DailySalesReportQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new DailySalesReportQueryFilter();
        }
    }
}
