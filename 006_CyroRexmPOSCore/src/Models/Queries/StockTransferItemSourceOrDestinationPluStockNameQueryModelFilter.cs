/*
 * Wraps the either-side PLU stock name operation as a named filter over stock transfers that holds
 * a single operation with a string argument. The filter name and the operation provider are handed
 * to the base class.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferItemSourceOrDestinationPluStockNameQueryModelFilter : SingleOperationQueryModelFilter<StockTransferItemSourceOrDestinationPluStockNameFilterOperation, string, StockTransfer>
    {
        public StockTransferItemSourceOrDestinationPluStockNameQueryModelFilter()
        {
        }

        public StockTransferItemSourceOrDestinationPluStockNameQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
