/*
 * Wraps the either-side PLU code operation as a named filter over stock transfers that holds a
 * single operation with an integer argument. The named constructor passes the filter name and the
 * operation provider to the base class.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferItemSourceOrDestinationPluCodeQueryModelFilter : SingleOperationQueryModelFilter<StockTransferItemSourceOrDestinationPluCodeFilterOperation, int, StockTransfer>
    {
        public StockTransferItemSourceOrDestinationPluCodeQueryModelFilter()
        {
        }

        public StockTransferItemSourceOrDestinationPluCodeQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
