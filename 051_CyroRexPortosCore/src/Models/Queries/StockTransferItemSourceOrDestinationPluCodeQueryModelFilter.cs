/*
 * Filters stock transfers by a single integer PLU code. The operation keeps a transfer when at
 * least one of its items carries that code on either its source PLU or its destination PLU. Code
 * reads and writes the one argument held by the generic base, so either constructor or the setter
 * decides what is matched. The second class binds this operation type, with an int argument over
 * StockTransfer, to the generic single-operation filter base.
 */
using CyroRex.Data.Querying;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;
using CyroRex.NData;
using System.Linq;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class StockTransferItemSourceOrDestinationPluCodeFilterOperation : SingleArgumentQueryModelFilterOperation<int, StockTransfer>
    {
        public StockTransferItemSourceOrDestinationPluCodeFilterOperation()
            : base()
        {
        }

        public StockTransferItemSourceOrDestinationPluCodeFilterOperation(int code)
            : base(code)
        {
        }


        public override string OperationName => "StockTransfer.StockTransferItemSourceOrDestinationPluCode";


        public int Code
        {
            get { return Arg; }
            set { Arg = value; }
        }
        

        protected override bool PassesValue(StockTransfer stockTransfer)
        {
            // A missing transfer is rejected instead of throwing, so null entries simply drop out
            // of the result.
            if (stockTransfer == null)
            {
                return false;
            }

            if (StockTransferContainsItemWithSourceOrDestinationPluCode(stockTransfer, Code))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any stops at the first matching item. A transfer with no items never matches.
        /// </summary>
        private static bool StockTransferContainsItemWithSourceOrDestinationPluCode(StockTransfer stockTransfer, int code)
        {
            // Each item's source PLU is read first, and the destination PLU only when the source
            // does not match. For example, with Code 42, an item with source 42 and destination 7
            // matches, and so does one with source 7 and destination 42.
            return stockTransfer.Items.Any(i => i.SourcePlu.Code == code || i.DestinationPlu.Code == code);
        }
    }

    public class StockTransferItemSourceOrDestinationPluCodeQueryModelFilter : SingleOperationQueryModelFilter<StockTransferItemSourceOrDestinationPluCodeFilterOperation, int, StockTransfer>
    {
        public StockTransferItemSourceOrDestinationPluCodeQueryModelFilter()
            : base()
        {
        }

        /// <summary>
        /// Hands the filter name and operation provider straight to the base, which decides how the
        /// operation is supplied.
        /// </summary>
        public StockTransferItemSourceOrDestinationPluCodeQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        {
        }
    }
}
