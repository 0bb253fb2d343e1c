/*
 * Holds one member filter per queried daily sales report field, all tied to one operation
 * provider, and compares two such sets. Equals checks the members in a fixed order and GetHashCode
 * folds their hashes in that same order.
 */
using CyroRex.NData;
using CyroRex.NData.Providers;
using CyroRex.mPOS.Core.Models;
using System;

namespace CyroRex.mPOS.Core.Models.Queries
{
    public class DailySalesReportQueryFilter : QueryFilter<DailySalesReport>, IEquatable<DailySalesReportQueryFilter>
    {
        /// <summary>
        /// With no provider given, a new NoOpQueryModelFilterOperationProvider is passed down;
        /// DailySalesReportQuery always takes this path.
        /// </summary>
        public DailySalesReportQueryFilter() : this(new NoOpQueryModelFilterOperationProvider()) { }

        public DailySalesReportQueryFilter(IQueryModelFilterOperationProvider operationProvider) : base(operationProvider)
        {
            // IsClosed is built from its dedicated filter type instead of GetFilterFor, and is
            // registered by hand through AddFilter under the same name it was built with.
            IsClosed = new DailySalesReportIsClosedQueryModelFilter(nameof(IsClosed), operationProvider);
            AddFilter(nameof(IsClosed), IsClosed);

            Id = GetFilterFor(nameof(Id), (d) => d.Id);
            FiscalName = GetFilterFor(nameof(FiscalName), (d) => d.FiscalName);
            Number = GetFilterFor(nameof(Number), (d) => d.Number);
            FiscalMemorySerialNumber = GetFilterFor(nameof(FiscalMemorySerialNumber), (d) => d.FiscalMemorySerialNumber);
            CurrencyLabel = GetFilterFor(nameof(CurrencyLabel), (d) => d.CurrencyLabel);
            OpenDate = GetFilterFor(nameof(OpenDate), (d) => d.OpenDate);

            // Unlike the other members, this one is read through the nested FiscalInfo object, and
            // its value type is pinned to DateTime? explicitly.
            CloseDate = GetFilterFor<DateTime?>(nameof(CloseDate), (d) => d.FiscalInfo.CloseDate);
        }

        public IQueryModelMemberFilter<DailySalesReport, string> Id { get; }
        public IQueryModelMemberFilter<DailySalesReport, string> FiscalName { get; }
        public IQueryModelMemberFilter<DailySalesReport, uint> Number { get; }
        public IQueryModelMemberFilter<DailySalesReport, string> FiscalMemorySerialNumber { get; }
        public IQueryModelMemberFilter<DailySalesReport, string> CurrencyLabel { get; }
        public IQueryModelMemberFilter<DailySalesReport, DateTime> OpenDate { get; }
        public DailySalesReportIsClosedQueryModelFilter IsClosed { get; }
        public IQueryModelMemberFilter<DailySalesReport, DateTime?> CloseDate { get; }

        public override bool Equals(object obj)
        {
            return Equals(obj as DailySalesReportQueryFilter);
        }

        /// <summary>
        /// Sends comparisons made through the base QueryFilter type to the typed Equals; a
        /// different QueryFilter subclass becomes null after the cast and compares unequal.
        /// </summary>
        public override bool Equals(QueryFilter<DailySalesReport> other)
        {
            return Equals(other as DailySalesReportQueryFilter);
        }

        /// <summary>
        /// Equal only when every member filter matches its counterpart through object.Equals, in
        /// declaration order, stopping at the first mismatch; the same instance short-circuits to
        /// true.
        /// </summary>
        public bool Equals(DailySalesReportQueryFilter other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;

            return Equals(Id, other.Id)
                && Equals(FiscalName, other.FiscalName)
                && Equals(Number, other.Number)
                && Equals(FiscalMemorySerialNumber, other.FiscalMemorySerialNumber)
                && Equals(CurrencyLabel, other.CurrencyLabel)
                && Equals(OpenDate, other.OpenDate)
                && Equals(IsClosed, other.IsClosed)
                && Equals(CloseDate, other.CloseDate);
                
        }

        /// <summary>
        /// Multiplies the running value by a constant and XORs in each member filter's hash, in
        /// Equals order. The unchecked block lets the products wrap and lets the seed cast compile:
        /// 2166136261 exceeds int.MaxValue and becomes -2128831035.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ Id?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ FiscalName?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ Number?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ FiscalMemorySerialNumber?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ CurrencyLabel?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ OpenDate?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ IsClosed?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ CloseDate?.GetHashCode() ?? 0;
                return hash;
            }
        }
    }
}
