/*
 * Filters stock transfers by a PLU code on either side of any of their items. A transfer passes
 * when at least one item's source or destination PLU carries the configured integer, and a null
 * transfer never passes.
 */
using System.Linq;
using CyroRex.NData.Operations;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferItemSourceOrDestinationPluCodeFilterOperation : SingleArgumentQueryModelFilterOperation<int, StockTransfer>
    {
        public StockTransferItemSourceOrDestinationPluCodeFilterOperation()
        {
        }

        public StockTransferItemSourceOrDestinationPluCodeFilterOperation(int code) : base(code)
        {
        }

        public override string OperationName => "StockTransfer.StockTransferItemSourceOrDestinationPluCode";

        public int Code
        {
            get => Arg;
            set => Arg = value;
        }

        protected override bool PassesValue(StockTransfer stockTransfer)
        {
            if (stockTransfer is null)
                return false;

            if (StockTransferContainsItemWithSourceOrDestinationPluCode(stockTransfer, Code))
                return true;

            return false;
        }

        private static bool StockTransferContainsItemWithSourceOrDestinationPluCode(StockTransfer stockTransfer, int code)
        {
            // Example: with Code 1001, an item moving PLU 1001 into PLU 2002 matches through its
            // source. A transfer with no items makes Any return false and is excluded.
            return stockTransfer.Items.Any(i => i.SourcePlu.Code == code ||
                i.DestinationPlu.Code == code);
        }
    }
}
