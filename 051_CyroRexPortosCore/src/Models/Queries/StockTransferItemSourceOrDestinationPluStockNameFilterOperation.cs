/*
 * Filters stock transfers, keeping one when any of its items has the argument stock name on its
 * source or destination Plu. The argument is stored through the base class, and StockName is
 * another name for it.
 */
namespace CyroRex.Portos.Core.Models.Queries
{
    using CyroRex.NData;
    using CyroRex.NData.Operations;
    using System.Linq;

    public class StockTransferItemSourceOrDestinationPluStockNameFilterOperation : SingleArgumentQueryModelFilterOperation<string, StockTransfer>
    {
        public StockTransferItemSourceOrDestinationPluStockNameFilterOperation() { }

        public StockTransferItemSourceOrDestinationPluStockNameFilterOperation(string stockName) : base(stockName) { }

        public override string OperationName => "StockTransfer.StockTransferItemSourceOrDestinationPluStockName";

        public string StockName { get => Arg; set => Arg = value; }

        /// <summary>
        /// A null transfer never passes; otherwise the result depends only on the item check below.
        /// </summary>
        protected override bool PassesValue(StockTransfer stockTransfer)
        {
            if (stockTransfer == null)
            {
                return false;
            }

            if (StockTransferContainsItemWithSourceOrDestinationPluStockName(stockTransfer, StockName))
            {
                return true;
            }

            return false;
        }

        private static bool StockTransferContainsItemWithSourceOrDestinationPluStockName(StockTransfer stockTransfer, string stockName)
        {
            // Exact, case-sensitive match. For stockName "A", an item whose SourcePlu has "B" and
            // whose DestinationPlu has "A" passes. A transfer with no items fails.
            return stockTransfer.Items.Any(i => i.SourcePlu.StockName == stockName || i.DestinationPlu.StockName == stockName);
        }
    }
}
