/*
 * Filters DailySalesReport records by closed state, fiscal name, close date range and number
 * range. Filter checks one report in memory, and the explicit conversion carries the same settings
 * into a DailySalesReportQueryFilter. Equals compares all seven properties, while the hash uses
 * six of them.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.NData;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
    [Obsolete("Use Queries.DailySalesReportQuery instead.")]
    public sealed class DailySalesReportQuery : ObjectQuery<DailySalesReport>
    {
        #region Properties

        /// <summary>
        /// A new instance on every read keeps callers from sharing and changing one empty query.
        /// </summary>
        public static DailySalesReportQuery Empty { get { return new DailySalesReportQuery(); } }

        /// <summary>
        /// ClosedOnly and OpenedOnly act only when true; false behaves like null, both in Filter
        /// and in the conversion.
        /// </summary>
        public bool? ClosedOnly { get; set; }
        public bool? OpenedOnly { get; set; }
        public string FiscalName { get; set; }
        /// <summary>
        /// Inclusive bounds on FiscalInfo.CloseDate; when either is set, a report without
        /// FiscalInfo fails.
        /// </summary>
        public DateTime? CloseDateFrom { get; set; }
        public DateTime? CloseDateTo { get; set; }
        /// <summary>
        /// Inclusive bounds on Number; either may be left null to leave that side open.
        /// </summary>
        public uint? NumberFrom { get; set; }
        public uint? NumberTo { get; set; }

        #endregion

        #region Object

        public override int GetHashCode()
        {
            // unchecked lets the int seed wrap and the multiplications overflow; FiscalName is
            // left out of the hash, so queries that differ only there share a hash, but Equals
            // still tells them apart.
            unchecked
        	{
                var hashCode = (int) 2166136261;
                hashCode = (hashCode * 16777619) ^ ClosedOnly?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ OpenedOnly?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ CloseDateFrom?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ CloseDateTo?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ NumberFrom?.GetHashCode() ?? 0;
                hashCode = (hashCode * 16777619) ^ NumberTo?.GetHashCode() ?? 0;
                return hashCode;
            }
        }

        public override bool Equals(ObjectQuery<DailySalesReport> other)
        {
            return Equals(other as DailySalesReportQuery);
        }

        public bool Equals(DailySalesReportQuery other)
        {
            if (ReferenceEquals(this, other)) return true;

            return other != null
                && ClosedOnly == other.ClosedOnly
                && OpenedOnly == other.OpenedOnly
                && FiscalName == other.FiscalName
                && CloseDateFrom == other.CloseDateFrom
                && CloseDateTo == other.CloseDateTo
                && NumberFrom == other.NumberFrom
                && NumberTo == other.NumberTo;
        }

        public override bool Filter(DailySalesReport dsr)
        {
            // A null report never matches; each later block runs only while result is still true,
            // so the first failing condition ends the checks.
            bool result = dsr != null;

            if (result)
            {
                if (ClosedOnly == true)
                {
                    result &= dsr.IsClosed;
                }
            }

            if (result)
            {
                if (CloseDateFrom != null)
                {
                    // The FiscalInfo null test comes first, so CloseDate is read only when
                    // FiscalInfo exists.
                    result &= dsr.FiscalInfo != null
                        && dsr.FiscalInfo.CloseDate >= CloseDateFrom.Value;
                }
            }

            if (result)
            {
                if (CloseDateTo != null)
                {
                    result &= dsr.FiscalInfo != null
                        && dsr.FiscalInfo.CloseDate <= CloseDateTo.Value;
                }
            }

            // Compared by exact string equality, and only when the IsNotNullNorEmpty check on
            // FiscalName passes.
            if (result && FiscalName.IsNotNullNorEmpty())
            {
                result &= dsr.FiscalName == FiscalName;
            }

            if (result)
            {
                // Example: NumberFrom 5 and NumberTo 10 with a report numbered 12 pass 12 >= 5
                // here, then fail 12 <= 10 below.
                if (NumberFrom != null)
                {
                    result &= dsr.Number >= NumberFrom.Value;
                }
            }

            if (result)
            {
                if (NumberTo != null)
                {
                    result &= dsr.Number <= NumberTo.Value;
                }
            }

            if (result)
            {
                // Keeps only reports whose IsClosed is false.
                if (OpenedOnly == true)
                {
                    result &= !dsr.IsClosed;
                }
            }

            return result;
        }

        #endregion

        public static explicit operator DailySalesReportQueryFilter(DailySalesReportQuery query)
        {
            if (query is null)
            {
                throw new ArgumentNullException(nameof(query));
            }

            // Each set property adds one condition to the new filter; properties left null add
            // nothing.
            var filter = new DailySalesReportQueryFilter();

            if (query.CloseDateFrom != null)
            {
                filter.CloseDate.GreaterThanOrEqual(query.CloseDateFrom);
            }

            if (query.CloseDateTo != null)
            {
                filter.CloseDate.LessThanOrEqual(query.CloseDateTo.Value);
            }

            if (query.ClosedOnly == true)
            {
                // IsClosed is set by assigning its Value, while the other members get conditions
                // through Equal or range calls.
                filter.IsClosed.Value = true;
            }

            if (query.FiscalName.IsNotNullNorEmpty())
            {
                filter.FiscalName.Equal(query.FiscalName);
            }

            if (query.NumberFrom != null)
            {
                filter.Number.GreaterThanOrEqual(query.NumberFrom.Value);
            }

            if (query.NumberTo != null)
            {
                filter.Number.LessThanOrEqual(query.NumberTo.Value);
            }

            if (query.OpenedOnly == true)
            {
                filter.IsClosed.Value = false;
            }

            return filter;
        }
    }
}
