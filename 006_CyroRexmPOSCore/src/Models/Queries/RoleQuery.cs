/*
 * Bundles Role sort and include options with a RoleQueryFilter made by its parameterless
 * constructor, so that filter gets the no-op operation provider whatever is passed.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;

using System.Linq.Expressions;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class RoleQuery : CyroRex.NData.QueryOptions<RoleQueryFilter, Role>
    {
        public RoleQuery()
            : this(new SortOptions<Role>(), new IncludeOptions<Role>())
        { }

        public RoleQuery(ISortOptions sort, IIncludeOptions include)
            : base(sort, include)
        {
            Filter = new RoleQueryFilter();
        }
    }
}
