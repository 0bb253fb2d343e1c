/*
 * Filters stock transfers by a PLU stock name on either side of any of their items. A transfer
 * passes when at least one item's source or destination PLU has exactly that name, and a null
 * transfer never passes.
 */
using System.Linq;
using CyroRex.NData.Operations;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferItemSourceOrDestinationPluStockNameFilterOperation : SingleArgumentQueryModelFilterOperation<string, StockTransfer>
    {
        public StockTransferItemSourceOrDestinationPluStockNameFilterOperation()
        {
        }

        public StockTransferItemSourceOrDestinationPluStockNameFilterOperation(string stockName) : base(stockName)
        {
        }

        public override string OperationName => "StockTransfer.StockTransferItemSourceOrDestinationPluStockName";

        public string StockName
        {
            get => Arg;
            set => Arg = value;
        }

        protected override bool PassesValue(StockTransfer stockTransfer)
        {
            if (stockTransfer is null)
                return false;

            if (StockTransferContainsItemWithSourceOrDestinationPluStockName(stockTransfer, StockName))
                return true;

            return false;
        }

        private static bool StockTransferContainsItemWithSourceOrDestinationPluStockName(StockTransfer stockTransfer, string stockName)
        {
            // Names are compared with string ==, which is ordinal and case-sensitive, so 'Flour'
            // does not match 'flour'. A null StockName matches items whose PLU name is also null.
            return stockTransfer.Items.Any(i => i.SourcePlu.StockName == stockName ||
                i.DestinationPlu.StockName == stockName);
        }
    }
}
