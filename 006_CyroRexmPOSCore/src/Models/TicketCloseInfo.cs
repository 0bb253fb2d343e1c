using System;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
    /// <summary>
    /// Contains records of fiscal printer <see cref="T:CyroRex.mPOS.Core.Models.FiscalClosedRecord"/> and its <see cref="DailySalesReport"/>.
    /// </summary>
    public sealed class TicketCloseInfo
        :ITicketCloseInfo
        ,IDeepCloneable<TicketCloseInfo>
    {
        private TicketCloseInfo ()
        { }

        /// <summary>
        /// Copy constructor used by DeepClone; every field is immutable, so copying the values
        /// gives an independent instance.
        /// </summary>
        public TicketCloseInfo(ITicketCloseInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            Number = info.Number;
            CloseDate = info.CloseDate;
            DailySalesReportNumber = info.DailySalesReportNumber;
            DeviceName = info.DeviceName;
            FiscalName = info.FiscalName;
            FiscalMemorySerialNumber = info.FiscalMemorySerialNumber;
        }

        /// <summary>
        /// Builds the record from fiscal printer output; device and fiscal names come from the
        /// caller because the printer record does not carry them.
        /// </summary>
        public TicketCloseInfo (IFiscalClosedRecordInfo closeInfo, string deviceName, string fiscalName)
        {
            if( closeInfo == null )
            {
                throw new ArgumentNullException( nameof( closeInfo ));
            }

            Number = closeInfo.RecordNumber;
            CloseDate = closeInfo.RecordCloseDate;
            DailySalesReportNumber = closeInfo.DailySalesReportNumber;
            DeviceName = deviceName;
            FiscalName = fiscalName;
            FiscalMemorySerialNumber = closeInfo.FiscalMemorySerialNumber;
        }

        /// <summary>
        /// Gets the ticket close date as it was printed on receipt.
        /// </summary>
        public DateTime CloseDate { get; }
        /// <summary>
        /// Gets the number of <see cref="DailySalesReport" /> with which the ticket was closed.
        /// </summary>
        /// <value>The number of Daily Sales Report.</value>
        public uint DailySalesReportNumber { get; }
        /// <summary>
        /// Gets number of closed ticket as it was printed on receipt.
        /// </summary>
        public uint Number { get; }
        /// <summary>
        /// Gets fiscal memory serial number as it was printed on receipt and in daily sales report.
        /// </summary>
        public string FiscalMemorySerialNumber { get; }
        /// <summary>
        /// Gets name of fiscal printer which contains <see cref="FiscalClosedRecord"/> on which <see cref="TicketEx"/> is closed.
        /// </summary>
        public string FiscalName { get; }
        /// <summary>
        /// Gets name of device which prints <see cref="FiscalClosedRecord"/> on which <see cref="TicketEx"/> is closed.
        /// </summary>
        public string DeviceName { get; }

        /// <summary>
        /// Matches on fiscal name, report number and fiscal memory serial together, since report
        /// numbers alone can repeat across printers or memory modules.
        /// </summary>
        public bool IsClosedIn( DailySalesReport dsr )
        {
            if( dsr == null )
            {
                throw new ArgumentNullException( nameof( dsr ));
            }

            // Close date, ticket number and device name are not compared, so any ticket closed
            // under the same report matches.
            return FiscalName == dsr.FiscalName 
                && DailySalesReportNumber == dsr.Number 
                && FiscalMemorySerialNumber == dsr.FiscalMemorySerialNumber;
        }

        public TicketCloseInfo DeepClone ()
        {
            return new TicketCloseInfo (this);
        }

        public override bool Equals (object obj)
        {
            return Equals( obj as TicketCloseInfo );
        }

        /// <summary>
        /// Compares all six fields, so two records differ if only the device name differs.
        /// </summary>
        public bool Equals (TicketCloseInfo other)
        {
            if( ReferenceEquals( this, other ))
            {
                return true;
            }

            return other != null
                && CloseDate == other.CloseDate
                && DailySalesReportNumber == other.DailySalesReportNumber
                && Number == other.Number
                && FiscalMemorySerialNumber == other.FiscalMemorySerialNumber
                && FiscalName == other.FiscalName
                && DeviceName == other.DeviceName;
        }

        public static bool operator == (TicketCloseInfo item1, TicketCloseInfo item2)
        {
            if( ReferenceEquals( item1, item2 ))
            {
                return true;
            }
            
            if( ( object )item1 == null || ( object )item2 == null )
            {
                return false;
            }
            
            return item1.Equals( item2 );
        }

        public static bool operator != (TicketCloseInfo item1, TicketCloseInfo item2)
        {
            return !( item1 == item2 );
        }

        /// <summary>
        /// FNV-style mixing: start from the offset basis, then multiply by the prime and XOR in
        /// each field's hash.
        /// </summary>
        public override int GetHashCode ()
        {
            // Overflow is fine, just wrap
            unchecked
            {
                int hash = ( int )2166136261;

                hash = hash * 16777619 ^ CloseDate.GetHashCode();
                hash = hash * 16777619 ^ DailySalesReportNumber.GetHashCode();
                hash = hash * 16777619 ^ Number.GetHashCode();
                // Precedence groups this as (hash * prime ^ field hash) ?? 0, so a null field
                // resets the running hash to zero instead of contributing zero.
                hash = hash * 16777619 ^ FiscalMemorySerialNumber?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ FiscalName?.GetHashCode() ?? 0;
                hash = hash * 16777619 ^ DeviceName?.GetHashCode() ?? 0;

                return hash;
            }
        }

        object IDeepCloneable.DeepClone ()
        {
            return DeepClone();
        }
    }
}
