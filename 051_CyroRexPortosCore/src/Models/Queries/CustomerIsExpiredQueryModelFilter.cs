/*
 * Query-model filter that carries one CustomerIsExpiredFilterOperation, built by default or looked
 * up by filter name from an operation provider.
 */
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class CustomerIsExpiredQueryModelFilter : SingleOperationQueryModelFilter<CustomerIsExpiredFilterOperation, bool, Customer>
    {
        public CustomerIsExpiredQueryModelFilter()
        { }
        
        public CustomerIsExpiredQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }
    }
}
