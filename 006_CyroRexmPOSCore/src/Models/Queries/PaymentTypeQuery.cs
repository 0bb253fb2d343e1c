/*
 * Builds a payment type query with a new PaymentTypeQueryFilter; the parameterless constructor
 * supplies empty sort and include options first.
 */
using CyroRex.Data;
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class PaymentTypeQuery : CyroRex.NData.QueryOptions<PaymentTypeQueryFilter, PaymentType>
    {
        public PaymentTypeQuery() : this(new SortOptions<PaymentType>(), new IncludeOptions<PaymentType>()) { }

        public PaymentTypeQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            Filter = new PaymentTypeQueryFilter();
        }
    }
}
