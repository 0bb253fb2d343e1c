/*
 * Holds ticket search criteria, where null properties and null-or-empty strings impose no
 * restriction. Filter tests one in-memory Ticket against every set criterion, and the explicit
 * conversion translates the same criteria into a TicketQueryFilter. ByDailySalesReport prefills
 * the criteria for one daily sales report. GetHashCode, Equals and DeepClone each read all twelve
 * properties, so a new criterion must be added there as well as to Filter and the conversion to
 * keep them consistent.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Models.Primitives;
using CyroRex.NData;
using CyroRex.NData.Extensions;
using System;

namespace CyroRex.mPOS.Core.Models.Queries.Legacy.V1
{
    /// <summary>
    /// Mutable criteria object. Empty builds a fresh instance on every access, so changing one
    /// returned query never affects another caller.
    /// </summary>
    [Obsolete("Use Queries.TicketQuery instead.")]
    public sealed class TicketQuery : ObjectQuery<Ticket>, IDeepCloneable<TicketQuery>
    {
         /// <summary>
        /// Vrací prázdný dotaz.
        /// </summary>
        public static TicketQuery Empty => new TicketQuery();

        /// <summary>
        /// In Filter, true keeps only tickets without CloseInfo and false keeps only tickets with
        /// CloseInfo. The explicit conversion translates only true.
        /// </summary>
        public bool? OnlyOpened { get; set; }

        /// <summary>
        /// Only true has an effect: Filter and the conversion both ignore false, so false behaves
        /// like null.
        /// </summary>
        public bool? OnlyClosed { get; set; }

        /// <summary>
        /// The close-date, DSR-number and ticket-number bounds are inclusive. In Filter, setting
        /// any one of them rejects every ticket without CloseInfo.
        /// </summary>
        public DateTime? CloseDateFrom { get; set; }

        public DateTime? CloseDateTo { get; set; }

        public uint? DsrNumberFrom { get; set; }

        public uint? DsrNumberTo { get; set; }

        public string FiscalName { get; set; }

        public string FiscalMemorySerialNumber { get; set; }

        public string DeviceName { get; set; }

        public string Employee { get; set; }

        public uint? TicketNumberFrom { get; set; }

        public uint? TicketNumberTo { get; set; }

        #region ObjectQuery Implementation

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>A hash code for the current System.Object.</returns>
        public override int GetHashCode()
        {
            // Starts from a fixed seed. For each property in declaration order, it multiplies the
            // running hash by a constant and XORs in the property's hash; * binds tighter than ^.
            // GetValueOrDefault turns the lifted nullable result back into an int.
            int hash = unchecked((int)2166136261);

            hash = (OnlyOpened?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (OnlyClosed?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (CloseDateFrom?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (CloseDateTo?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (DsrNumberFrom?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (DsrNumberTo?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (FiscalName?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (FiscalMemorySerialNumber?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (DeviceName?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (Employee?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (TicketNumberFrom?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();
            hash = (TicketNumberTo?.GetHashCode() ^ hash * 16777619).GetValueOrDefault();

            return hash;
        }

        public bool Equals(TicketQuery other)
        {
            if (object.ReferenceEquals(this, other))
                return true;

            // Strings are compared with ==, which is ordinal and case-sensitive, so "Pos1" and
            // "pos1" differ. Nullable fields match when both are null or both hold the same value.
            return
                (other != null) &&
                (this.OnlyOpened == other.OnlyOpened) &&
                (this.OnlyClosed == other.OnlyClosed) &&
                (this.CloseDateFrom == other.CloseDateFrom) &&
                (this.CloseDateTo == other.CloseDateTo) &&
                (this.DsrNumberFrom == other.DsrNumberFrom) &&
                (this.DsrNumberTo == other.DsrNumberTo) &&
                (this.FiscalName == other.FiscalName) &&
                (this.FiscalMemorySerialNumber == other.FiscalMemorySerialNumber) &&
                (this.DeviceName == other.DeviceName) &&
                (this.Employee == other.Employee) &&
                (this.TicketNumberFrom == other.TicketNumberFrom) &&
                (this.TicketNumberTo == other.TicketNumberTo);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another of the same type.
        /// </summary>
        /// <param name="other">
        /// An object to compare with this object.
        /// </param>
        /// <returns>true if the current object is equal to the other parameter; 
        /// otherwise, false.
        /// </returns>
        public override bool Equals(ObjectQuery<Ticket> other)
        {
            // Any ObjectQuery<Ticket> that is not a TicketQuery becomes null through the as cast
            // and compares unequal.
            return this.Equals(other as TicketQuery);
        }

        public TicketQuery DeepClone()
        {
            // A member-by-member copy is enough because every property is either a nullable value
            // type or an immutable string.
            return new TicketQuery
            {
                OnlyOpened = this.OnlyOpened,
                OnlyClosed = this.OnlyClosed,
                CloseDateFrom = this.CloseDateFrom,
                CloseDateTo = this.CloseDateTo,
                DsrNumberFrom = this.DsrNumberFrom,
                DsrNumberTo = this.DsrNumberTo,
                FiscalName = this.FiscalName,
                FiscalMemorySerialNumber = this.FiscalMemorySerialNumber,
                DeviceName = this.DeviceName,
                Employee = this.Employee,
                TicketNumberFrom = this.TicketNumberFrom,
                TicketNumberTo = this.TicketNumberTo,
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return this.DeepClone();
        }

        public override bool Filter(Ticket t)
        {
            // A null ticket fails at once. Each later step runs only while passed is still true,
            // so after the first failed criterion the remaining checks, which dereference
            // CloseInfo and Employee, are skipped.
            bool passed = t != null;

            // Jen otevřené tickety
            if (passed && this.OnlyOpened.HasValue)
                passed &= t.CloseInfo == null == this.OnlyOpened.Value;

            // Jen uzavřené
            if (passed && this.OnlyClosed.HasValue && this.OnlyClosed.Value)
                passed &= t.CloseInfo != null == this.OnlyClosed.Value;

            // Datum uzavření od
            if (passed && this.CloseDateFrom != null)
                passed &= (t.CloseInfo != null) &&
                          (t.CloseInfo.CloseDate >= this.CloseDateFrom.Value);

            // Datum uzavření do
            if (passed && this.CloseDateTo != null)
                passed &= (t.CloseInfo != null) &&
                          (t.CloseInfo.CloseDate <= this.CloseDateTo.Value);

            // Denní uzávěrka číslo
            if (passed && this.DsrNumberFrom != null)
                passed &= (t.CloseInfo != null) &&
                          (t.CloseInfo.DailySalesReportNumber >= this.DsrNumberFrom.Value);
            // With DsrNumberFrom and DsrNumberTo both 42, as ByDailySalesReport sets them, only
            // tickets whose CloseInfo.DailySalesReportNumber is exactly 42 pass.
            if (passed && this.DsrNumberTo != null)
                passed &= (t.CloseInfo != null) &&
                          (t.CloseInfo.DailySalesReportNumber <= this.DsrNumberTo.Value);

            // Jméno fiskální jednotky
            if (passed && this.FiscalName.IsNotNullNorEmpty())
                passed &= (t.CloseInfo != null) && t.CloseInfo.FiscalName == this.FiscalName;

            // Sériové číslo fiskální paměti
            if (passed && this.FiscalMemorySerialNumber.IsNotNullNorEmpty())
                passed &= (t.CloseInfo != null) &&
                          (t.CloseInfo.FiscalMemorySerialNumber == this.FiscalMemorySerialNumber);

            // Jméno zařízení (pokladna)
            if (passed && this.DeviceName.IsNotNullNorEmpty())
                passed &= ( t.CloseInfo != null  && t.CloseInfo.DeviceName == this.DeviceName) || t.OriginDeviceName == this.DeviceName;

            // Jméno prodavače (obsluha)
            if (passed && this.Employee.IsNotNullNorEmpty())
                passed &= t.Employee.UserName == this.Employee;

            // Číslo lístku
            if (passed && this.TicketNumberFrom != null)
                passed &= (t.CloseInfo != null) && (t.CloseInfo.Number >= this.TicketNumberFrom.Value);
            // TicketNumberTo is compared in its nullable form. The guard above ensures it has a
            // value, so the lifted <= acts like a plain comparison.
            if (passed && this.TicketNumberTo != null)
                passed &= (t.CloseInfo != null) && (t.CloseInfo.Number <= this.TicketNumberTo);

            // Device-name matching accepts either CloseInfo.DeviceName or OriginDeviceName, so an
            // open ticket can still match on its origin device. Every other CloseInfo-based
            // criterion rejects open tickets.
            return passed;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Vytvoří dotaz pro danou denní uzávěrku.
        /// </summary>
        public static TicketQuery ByDailySalesReport(DailySalesReport dsr)
        {
            if (dsr == null)
                throw new ArgumentNullException(nameof(dsr));

            // The query keeps closed tickets with this report number, fiscal name and fiscal
            // memory serial number. If the report's fiscal name or serial is null or empty, Filter
            // and the conversion skip that criterion rather than require an empty value.
            string dsrFiscalName = dsr.FiscalName;
            string dsrFiscalMemorySn = dsr.FiscalMemorySerialNumber;
            uint dsrNumber = dsr.Number;
            // 1. Ticket musí být uzavřen.
            // 2. Uvnitř dané denní uzávěrky.
            TicketQuery query = new TicketQuery
            {
                OnlyClosed = true,
                FiscalName = dsrFiscalName,
                DsrNumberFrom = dsrNumber,
                DsrNumberTo = dsrNumber,
                FiscalMemorySerialNumber = dsrFiscalMemorySn
            };
            return query;
        }
        #endregion

        /// <summary>
        /// Maps each set criterion onto the matching TicketQueryFilter field: From bounds become
        /// GreaterThanOrEqual and To bounds become LessThanOrEqual. Unset criteria leave their
        /// field untouched.
        /// </summary>
        public static explicit operator TicketQueryFilter(TicketQuery query)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            var filter = new TicketQueryFilter();

            if (query.CloseDateFrom.HasValue)
                filter.CloseDate.GreaterThanOrEqual(query.CloseDateFrom.Value);
            if (query.CloseDateTo.HasValue)
                filter.CloseDate.LessThanOrEqual(query.CloseDateTo.Value);
            if (query.DeviceName.IsNotNullNorEmpty())
                filter.DeviceName.SetValue(new[] { query.DeviceName });
            if (query.DsrNumberFrom.HasValue)
                filter.CloseInfoDailySalesReportNumber.GreaterThanOrEqual(query.DsrNumberFrom.Value);
            if (query.DsrNumberTo.HasValue)
                filter.CloseInfoDailySalesReportNumber.LessThanOrEqual(query.DsrNumberTo.Value);
            if (query.Employee.IsNotNullNorEmpty())
                filter.EmployeeUserName.Equal(query.Employee);
            if (query.FiscalMemorySerialNumber.IsNotNullNorEmpty())
                filter.CloseInfoFiscalMemorySerialNumber.Equal(query.FiscalMemorySerialNumber);
            if (query.FiscalName.IsNotNullNorEmpty())
                filter.CloseInfoFiscalName.Equal(query.FiscalName);
            // When both OnlyClosed and OnlyOpened are true, IsClosed.SetValue is called twice, and
            // the call with false comes last.
            if (query.OnlyClosed == true)
                filter.IsClosed.SetValue(true);
            if (query.OnlyOpened == true)
                filter.IsClosed.SetValue(false);
            if (query.TicketNumberFrom.HasValue)
                filter.CloseInfoNumber.GreaterThanOrEqual(query.TicketNumberFrom.Value);
            if (query.TicketNumberTo.HasValue)
                filter.CloseInfoNumber.LessThanOrEqual(query.TicketNumberTo.Value);

            return filter;
        }
    }
}
