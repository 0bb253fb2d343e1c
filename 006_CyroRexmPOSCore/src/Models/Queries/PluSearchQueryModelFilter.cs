/*
 * Wraps the search operation as a named single-operation filter over Plu with a string argument,
 * handing the name and provider to the base class.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class PluSearchQueryModelFilter : SingleOperationQueryModelFilter<PluSearchFilterOperation, string , Plu>
    {
        public PluSearchQueryModelFilter() { }

        public PluSearchQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider){ }
    }
}
