/*
 * Filters daily sales reports by their closed flag. The operation holds one bool and tests each
 * report against it, and the filter wraps that single operation under a name and an operation
 * provider.
 */
using CyroRex.Data;
using CyroRex.NData;
using CyroRex.NData.Operations;
using CyroRex.NData.Providers;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class DailySalesReportIsClosedFilterOperation : SingleArgumentQueryModelFilterOperation<bool, DailySalesReport>
    {
        public DailySalesReportIsClosedFilterOperation() { }

        public DailySalesReportIsClosedFilterOperation(bool isClosed) : base(isClosed) { }

        public override string OperationName => "DailySalesReport.IsClosed";

        /// <summary>
        /// Reads and writes the base single argument, so setting IsClosed changes what PassesValue
        /// compares against.
        /// </summary>
        public bool IsClosed
        {
            get => Arg;
            set => Arg = value;
        }

        /// <summary>
        /// A null report fails whichever flag is set; otherwise it passes only when its IsClosed
        /// equals the stored flag, so true keeps closed reports.
        /// </summary>
        protected override bool PassesValue(DailySalesReport dsr)
        {
            return dsr != null && IsClosed == dsr.IsClosed;
        }
    }

    public class DailySalesReportIsClosedQueryModelFilter : SingleOperationQueryModelFilter<DailySalesReportIsClosedFilterOperation, bool, DailySalesReport>
    {
        public DailySalesReportIsClosedQueryModelFilter() { }

        public DailySalesReportIsClosedQueryModelFilter(string filterName, IQueryModelFilterOperationProvider operationProvider) : base(filterName, operationProvider) { }
    }
}
