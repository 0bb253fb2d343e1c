/*
 * Bundles Plu sort and include options with a PluQueryFilter made by its parameterless
 * constructor, so that filter gets the no-op operation provider whatever is passed.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;

using System.Linq.Expressions;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class PluQuery : CyroRex.NData.QueryOptions<PluQueryFilter, Plu>
    {
        public PluQuery()
            : this(new SortOptions<Plu>(), new IncludeOptions<Plu>())
        { }

        public PluQuery(ISortOptions sort, IIncludeOptions include)
            : base(sort, include)
        {
            Filter = new PluQueryFilter();
        }
    }
}
