/*
 * Builds the filters a query over daily sales reports can use. One custom filter for the closed
 * state is registered with AddFilter. Eight filters on single DailySalesReport members are created
 * through GetFilterFor. All of them share the operation provider given to the constructor and take
 * the name of the property that exposes them. Equality compares the nine filters pairwise, and
 * GetHashCode mixes them in the same order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using System;

namespace CyroRex.Portos.Core.Models.Queries
{
    public class DailySalesReportQueryFilter : QueryFilter<DailySalesReport>, IEquatable<DailySalesReportQueryFilter>
    {
        /// <summary>
        /// With no provider given, a NoOpQueryModelFilterOperationProvider serves the base and
        /// every filter.
        /// </summary>
        public DailySalesReportQueryFilter() 
            : this(new NoOpQueryModelFilterOperationProvider())
        { }

        public DailySalesReportQueryFilter(IQueryModelFilterOperationProvider operationProvider)
            : base(operationProvider)
        {
            // IsClosed is the only filter built by hand, and it is created and registered before
            // the member filters.
            IsClosed = new DailySalesReportIsClosedQueryModelFilter(nameof(IsClosed), operationProvider);
            AddFilter(nameof(IsClosed), IsClosed);

            // Each type argument must match the member type the lambda returns, for example uint
            // for Number and string for Id.
            Id = GetFilterFor<string>(nameof(Id), x => x.Id);
            FiscalName = GetFilterFor<string>(nameof(FiscalName), x => x.FiscalName);
            Number = GetFilterFor<uint>(nameof(Number), x => x.Number);
            FiscalMemorySerialNumber = GetFilterFor<string>(nameof(FiscalMemorySerialNumber), x => x.FiscalMemorySerialNumber);
            CurrencyLabel = GetFilterFor<string>(nameof(CurrencyLabel), x => x.CurrencyLabel);
            
            // OpenDate uses DateTime while CloseDate uses the nullable DateTime?, matching their
            // members.
            OpenDate = GetFilterFor<DateTime>(nameof(OpenDate), x => x.OpenDate);
            CloseDate = GetFilterFor<DateTime?>(nameof(CloseDate), x => x.CloseDate);

            // Filters on each report's DailySalesReportStatus value.
            State = GetFilterFor<DailySalesReportStatus>(nameof(State), x => x.State);
        }

        public IQueryModelMemberFilter<DailySalesReport, string> Id { get; }

        public IQueryModelMemberFilter<DailySalesReport, string> FiscalName { get; }

        public IQueryModelMemberFilter<DailySalesReport, uint> Number { get; }

        public IQueryModelMemberFilter<DailySalesReport, string> FiscalMemorySerialNumber { get; }

        public IQueryModelMemberFilter<DailySalesReport, string> CurrencyLabel { get; }

        public IQueryModelMemberFilter<DailySalesReport, DateTime> OpenDate { get; }

        public DailySalesReportIsClosedQueryModelFilter IsClosed { get; }
        public IQueryModelMemberFilter<DailySalesReport, DateTime?> CloseDate { get; }

        public IQueryModelMemberFilter<DailySalesReport, DailySalesReportStatus> State { get; }

        #region Equality

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as DailySalesReportQueryFilter);

        /// <inheritdoc />
        public override bool Equals(QueryFilter<DailySalesReport> other) => Equals(other as DailySalesReportQueryFilter);

        /// <inheritdoc />
        public bool Equals(DailySalesReportQueryFilter other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The static object.Equals treats two null filters as equal and otherwise lets the
            // first filter's Equals decide. The chain stops at the first mismatch.
            return 
                Equals(Id, other.Id) && 
                Equals(FiscalName, other.FiscalName) && 
                Equals(Number, other.Number) && 
                Equals(FiscalMemorySerialNumber, other.FiscalMemorySerialNumber) && 
                Equals(CurrencyLabel, other.CurrencyLabel) && 
                Equals(OpenDate, other.OpenDate) && 
                Equals(IsClosed, other.IsClosed) && 
                Equals(CloseDate, other.CloseDate) && 
                Equals(State, other.State);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            unchecked
            {
                // Seed and multiplier are fixed constants. The unchecked block lets the
                // multiplications wrap on overflow instead of throwing.
                var hashCode = (-2128831035 * 16777619);
                hashCode = (hashCode ^ Id?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ FiscalName?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ Number?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ FiscalMemorySerialNumber?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ CurrencyLabel?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ OpenDate?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ IsClosed?.GetHashCode() ?? 0) * 16777619;
                hashCode = (hashCode ^ CloseDate?.GetHashCode() ?? 0) * 16777619;
                // State is mixed in last, without a null-conditional call and without the final
                // multiplication.
                hashCode = hashCode ^ State.GetHashCode();
                return hashCode;
            }
        }

        #endregion
    }
}
