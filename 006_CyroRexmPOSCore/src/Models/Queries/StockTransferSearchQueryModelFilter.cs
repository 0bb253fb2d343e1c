/*
 * Wraps the free-text search operation as a named filter over stock transfers that holds a single
 * operation with a string argument. StockTransferQueryFilter registers one instance under the name
 * Search.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferSearchQueryModelFilter : SingleOperationQueryModelFilter<StockTransferSearchFilterOperation, string, StockTransfer>
    {
        public StockTransferSearchQueryModelFilter()
        {
        }

        public StockTransferSearchQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
