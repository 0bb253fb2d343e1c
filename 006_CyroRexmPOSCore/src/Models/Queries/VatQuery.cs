/*
 * Query options over Vat records that use a VatQueryFilter; the default constructor starts with
 * empty sort and include options, and every constructor installs a fresh filter.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class VatQuery : CyroRex.NData.QueryOptions<VatQueryFilter, Vat>
    {
        public VatQuery() : this(new SortOptions<Vat>(), new IncludeOptions<Vat>()) { }

        public VatQuery(ISortOptions sort, IIncludeOptions include) :
            base(sort, include)
        {
            Filter = new VatQueryFilter();
        }
    }
}
