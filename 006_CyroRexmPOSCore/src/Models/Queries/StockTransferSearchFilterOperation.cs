/*
 * Implements free-text search over stock transfers. A transfer passes when the search text occurs,
 * ignoring case, in its document number or in its note.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.NData.Operations;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class StockTransferSearchFilterOperation : SingleArgumentQueryModelFilterOperation<string, StockTransfer>
    {
        public StockTransferSearchFilterOperation()
        {
        }

        public StockTransferSearchFilterOperation(string search) : base(search)
        {
        }

        public override string OperationName => "StockTransfer.Search";

        public string Search
        {
            get => Arg;
            set => Arg = value;
        }
        
        protected override bool PassesValue(StockTransfer stockTransfer)
        {
            if (stockTransfer is null)
                return false;

            // A null search places no restriction, while a null transfer is always excluded.
            if (Search is null)
                return true;

            // Null document numbers or notes count as non-matching. For example, 'inv' finds a
            // transfer numbered 'INV-0042'.
            if (stockTransfer.DocumentNumber?.Contains(Search, StringComparison.OrdinalIgnoreCase) == true)
                return true;

            if (stockTransfer.Note?.Contains(Search, StringComparison.OrdinalIgnoreCase) == true)
                return true;

            return false;
        }
    }
}
