/*
 * Query options over Zone records that use a ZoneQueryFilter; the default constructor starts with
 * empty sort and include options, and every constructor installs a fresh filter.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class ZoneQuery : CyroRex.NData.QueryOptions<ZoneQueryFilter, Zone>
    {
        public ZoneQuery() : this(new SortOptions<Zone>(), new IncludeOptions<Zone>()) { }

        public ZoneQuery(ISortOptions sort, IIncludeOptions include) :
            base(sort, include)
        {
            Filter = new ZoneQueryFilter();
        }
    }
}
