/*
 * Query options for companies: the parameterless constructor supplies new default sort and include
 * options, and each instance starts with a new company filter.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.Portos.Core.Models.Queries;

public class CompanyQuery : CyroRex.NData.QueryOptions<CompanyQueryFilter, Company>
{
    public CompanyQuery() : this(new SortOptions<Company>(), new IncludeOptions<Company>())
    {
    }

    public CompanyQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
    {
        Filter = new CompanyQueryFilter();
    }
}
