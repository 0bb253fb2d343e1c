/*
 * Matches stock transfers against a free-text search, then wraps that single operation in a named
 * query model filter. Matching is a case-insensitive substring test on the document number, then
 * on the note. The search text is held as the base argument, and Search is another name for it.
 */
namespace CyroRex.Portos.Core.Models.Queries
{
    using CyroRex.NData;
    using CyroRex.NData.Operations;
    using CyroRex.NData.Providers;
    using System;
    using System.Linq;

    public class StockTransferSearchFilterOperation : SingleArgumentQueryModelFilterOperation<string, StockTransfer>
    {
        public StockTransferSearchFilterOperation() { }

        public StockTransferSearchFilterOperation(string search) : base(search) { }

        public override string OperationName => "StockTransfer.Search";

        public string Search { get => Arg; set => Arg = value; }

        protected override bool PassesValue(StockTransfer stockTransfer)
        {
            if (stockTransfer == null)
            {
                return false;
            }

            // A null search accepts every non-null transfer.
            if (Search == null)
            {
                return true;
            }

            // Ordinal, case-insensitive: search "ab" matches "AB-12". A null DocumentNumber counts
            // as no match. An empty search matches any non-null field.
            if (stockTransfer.DocumentNumber?.Contains(Search, StringComparison.OrdinalIgnoreCase) ?? false)
            {
                return true;
            }

            if (stockTransfer.Note?.Contains(Search, StringComparison.OrdinalIgnoreCase) ?? false)
            {
                return true;
            }

            return false;
        }
    }


    /// <summary>
    /// Binds StockTransferSearchFilterOperation as its only operation over a string argument and
    /// StockTransfer models. The filter name and operation provider go straight to the base.
    /// </summary>
    public class StockTransferSearchQueryModelFilter : SingleOperationQueryModelFilter<StockTransferSearchFilterOperation, string, StockTransfer>
    {
        public StockTransferSearchQueryModelFilter() { }

        public StockTransferSearchQueryModelFilter(
            string filterName,
            IQueryModelFilterOperationProvider operationProvider)
            : base(filterName, operationProvider)
        { }
    }
}
