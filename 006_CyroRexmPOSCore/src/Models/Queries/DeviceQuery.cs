/*
 * Builds a device query whose filter is always a new DeviceQueryFilter; the parameterless
 * constructor also supplies empty sort and include options.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class DeviceQuery : CyroRex.NData.QueryOptions<DeviceQueryFilter, Device>
    {
        public DeviceQuery() : this(new SortOptions<Device>(), new IncludeOptions<Device>()) { }

        public DeviceQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new DeviceQueryFilter();
        }
    }
}
