/*
 * Binds a stock-name operation, which takes a string argument and evaluates StockTransfer values,
 * to the generic single-operation filter base. The matching rules live in the operation type named
 * in the generic argument, not in this class.
 */
using CyroRex.Data.Querying;
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class StockTransferItemSourceOrDestinationPluStockNameQueryModelFilter : SingleOperationQueryModelFilter<StockTransferItemSourceOrDestinationPluStockNameFilterOperation, string, StockTransfer>
    {
        public StockTransferItemSourceOrDestinationPluStockNameQueryModelFilter()
            : base()
        {
        }

        /// <summary>
        /// Passes the filter name and operation provider unchanged to the base.
        /// </summary>
        public StockTransferItemSourceOrDestinationPluStockNameQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
