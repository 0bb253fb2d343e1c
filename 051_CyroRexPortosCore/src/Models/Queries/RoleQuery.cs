/*
 * Bundles sort, include and filter options for querying Role records, with new default sort and
 * include options when none are given.
 */
namespace CyroRex.Portos.Core.Models.Queries
{
    using CyroRex.Data.Querying;
    using CyroRex.NData;

    public class RoleQuery : CyroRex.NData.QueryOptions<RoleQueryFilter, Role>
    {
        public RoleQuery() : this(new SortOptions<Role>(), new IncludeOptions<Role>()) { }

        public RoleQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new RoleQueryFilter();
        }
    }
}
