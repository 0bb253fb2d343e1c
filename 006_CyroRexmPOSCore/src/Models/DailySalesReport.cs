/*
 * Models one day's sales report for a fiscal device. All values live in a private
 * DailySalesReportData object, and each public setter writes one field of that object through
 * SetValue. The public Create builds an open report inside a BeginInit/EndInit block. Close
 * attaches the fiscal closing data once the report numbers match, and from then on IsClosed reads
 * true. DeepClone deep-copies the data object and replays it through the setters, while equality
 * and hashing are handed to the data object's value comparison over its eight fields.
 */
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Validators;
using System;
using System.ComponentModel.DataAnnotations;

namespace CyroRex.mPOS.Core.Models
{
    public class DailySalesReport : VersionableModel<string>, IDeepCloneable<DailySalesReport>
    {
        /// <summary>
        /// Single backing store for every property. Equality, hashing and cloning all read this
        /// object, so a new field has to be added to the data class, its DeepClone, Equals and
        /// GetHashCode together.
        /// </summary>
        private readonly DailySalesReportData data;

        public DailySalesReport()
            : base(DailySalesReportValidator.Instance)
        {
            // Each report owns a fresh data object. Its constructor starts CashTransfers empty and
            // leaves FiscalInfo null, so a newly built report is open.
            this.data = new DailySalesReportData();
        }

        /// <summary>
        /// Id is what GetId returns. The public Create never sets it, so it stays null until
        /// assigned.
        /// </summary>
        [Key]
        public String Id
        {
            get { return this.data.id; }
            set { this.SetValue(ref this.data.id, value); }
        }

        public String FiscalName
        {
            get { return this.data.fiscalName; }
            set { this.SetValue(ref this.data.fiscalName, value); }
        }

        public UInt32 Number
        {
            get { return this.data.number; }
            set { this.SetValue(ref this.data.number, value); }
        }

        public String FiscalMemorySerialNumber
        {
            get { return this.data.fiscalMemorySerialNumber; }
            set { this.SetValue(ref this.data.fiscalMemorySerialNumber, value); }
        }

        public DateTime OpenDate
        {
            get { return this.data.openDate; }
            set { this.SetValue(ref this.data.openDate, value); }
        }

        public String CurrencyLabel
        {
            get { return this.data.currencyLabel; }
            set { this.SetValue(ref this.data.currencyLabel, value); }
        }

        public CashTransfers CashTransfers
        {
            get { return this.data.cashTransfers; }
            set { this.SetValue(ref this.data.cashTransfers, value); }
        }

        public DailySalesReportFiscalInfo FiscalInfo
        {
            get { return this.data.fiscalInfo; }
            set { this.SetValue(ref this.data.fiscalInfo, value); }
        }

        public Boolean IsClosed
        {
            // Closed is derived, not stored. Assigning FiscalInfo directly therefore opens or
            // closes the report without going through Close's checks.
            get { return (this.FiscalInfo != null); }
        }

        #region Static members

        /// <summary>
        /// Builds an open report from its header values. Id stays null, CashTransfers stays the
        /// empty instance from the data constructor, and FiscalInfo stays null.
        /// </summary>
        public static DailySalesReport Create(
            UInt32 number, String fiscalMemorySerialNumber, DateTime openDate,
            String currencyLabel, String fiscalName)
        {
            DailySalesReport item = new DailySalesReport();
            // The five assignments sit between BeginInit and EndInit, the same bracket the private
            // Create and Device.DeepClone use.
            item.BeginInit();
            item.Number = number;
            item.FiscalMemorySerialNumber = fiscalMemorySerialNumber;
            item.OpenDate = openDate;
            item.CurrencyLabel = currencyLabel;
            item.FiscalName = fiscalName;
            item.EndInit();
            return item;
        }

        #endregion Static members

        /// <summary>
        /// Checks run in this order: already closed, null context, then number mismatch. Each one
        /// throws before FiscalInfo changes. Example: a report with Number 12 given a context for
        /// report 13 throws ArgumentException and stays open.
        /// </summary>
        public void Close(IDailySalesReportFiscalInfoContext fiscalInfoContext)
        {
            if (this.IsClosed)
            {
                throw new InvalidOperationException("Cannot perform close on daily sales report that is aleady marked as closed.");
            }

            if (fiscalInfoContext == null)
            {
                throw new ArgumentNullException(nameof(fiscalInfoContext));
            }

            if (fiscalInfoContext.DailySalesReportNumber != this.Number)
            {
                throw new ArgumentException(
                    message: $"Cannot apply fiscal info closing result with number '{fiscalInfoContext.DailySalesReportNumber}' to daily sales report with number '{this.Number}'.",
                    paramName: nameof(fiscalInfoContext));
            }

            // The context's FiscalInfo object is stored as it is. If that object is null, IsClosed
            // still reads false afterwards.
            this.FiscalInfo = fiscalInfoContext.FiscalInfo;
        }

        public override string GetId()
            => this.Id;

        #region IDeepCloneable implementation

        /// <summary>
        /// Copies in two steps. data.DeepClone clones CashTransfers and FiscalInfo, then the
        /// private Create pushes every value through the setters into the new report's own data
        /// object. The intermediate data object is then dropped.
        /// </summary>
        public DailySalesReport DeepClone()
        {
            var item = DailySalesReport.Create(this.data.DeepClone());
            // Runs after the private Create has already called EndInit and passes the source
            // report to SetVersionFrom.
            item.SetVersionFrom(this);
            return item;
        }

        #endregion IDeepCloneable implementation

        #region Equality implementation

        public override Boolean Equals(Object obj)
            => this.Equals(obj as DailySalesReport);

        /// <summary>
        /// Reports compare by data values only. Nothing kept in the base class is read, so two
        /// reports with equal field values are equal whatever else differs.
        /// </summary>
        public Boolean Equals(DailySalesReport other)
            => (other != null && this.data == other.data);

        /// <summary>
        /// Agrees with Equals because both rest on the same data object.
        /// </summary>
        public override Int32 GetHashCode()
            => this.data.GetHashCode();

        public static Boolean operator == (DailySalesReport item1, DailySalesReport item2)
        {
            // Object.Equals returns true for the same reference or two nulls and false when
            // exactly one side is null. Otherwise it calls the overridden Equals.
            if (Equals(item1, item2))
            {
                return true;
            }
            if (Equals(item1, null) || Equals(item2, null))
            {
                return false;
            }
            return item1.Equals(item2);
        }

        public static Boolean operator != (DailySalesReport item1, DailySalesReport item2)
            => !(item1 == item2);

        #endregion Equality implementation

        #region Private methods

        /// <summary>
        /// In the code here, only DeepClone calls this. If dsrData is null, Initialize throws
        /// ArgumentNullException from inside the BeginInit/EndInit block.
        /// </summary>
        private static DailySalesReport Create(DailySalesReportData dsrData)
        {
            var item = new DailySalesReport();
            item.BeginInit();
            item.Initialize(dsrData);
            item.EndInit();
            return item;
        }

        /// <summary>
        /// Copies each value through its setter instead of adopting dsrData. The report keeps its
        /// own data instance but holds the very CashTransfers and FiscalInfo objects that dsrData
        /// holds.
        /// </summary>
        private void Initialize(DailySalesReportData dsrData)
        {
            if (dsrData == null)
            {
                throw new ArgumentNullException(nameof(dsrData));
            }

            this.Id = dsrData.Id;
            this.FiscalName = dsrData.FiscalName;
            this.Number = dsrData.Number;
            this.FiscalMemorySerialNumber = dsrData.FiscalMemorySerialNumber;
            this.OpenDate = dsrData.OpenDate;
            this.CurrencyLabel = dsrData.CurrencyLabel;
            this.CashTransfers = dsrData.CashTransfers;
            this.FiscalInfo = dsrData.FiscalInfo;
        }

        #endregion Private methods

        #region IDeepCloneable implementation

        /// <summary>
        /// The non-generic interface member forwards to the typed DeepClone.
        /// </summary>
        Object IDeepCloneable.DeepClone()
            => this.DeepClone();

        #endregion IDeepCloneable implementation

        #region Internal types

        /// <summary>
        /// Plain mutable holder for the report's eight values. Its fields are internal because the
        /// outer class passes them by ref to SetValue, which C# does not allow for properties.
        /// </summary>
        internal sealed class DailySalesReportData : IDeepCloneable<DailySalesReportData>
        {
            internal String id;
            internal String fiscalName;
            internal UInt32 number;
            internal String fiscalMemorySerialNumber;
            internal DateTime openDate;
            internal String currencyLabel;
            internal CashTransfers cashTransfers;
            internal DailySalesReportFiscalInfo fiscalInfo;

            public DailySalesReportData()
            {
                // CashTransfers starts empty. DeepClone's object initializer replaces it with the
                // cloned value, which is null when the source had none.
                this.cashTransfers = new CashTransfers();
            }

            public String Id
            {
                get { return this.id; }
                set { this.id = value; }
            }

            public String FiscalName
            {
                get { return this.fiscalName; }
                set { this.fiscalName = value; }
            }

            public UInt32 Number
            {
                get { return this.number; }
                set { this.number = value; }
            }

            public String FiscalMemorySerialNumber
            {
                get { return this.fiscalMemorySerialNumber; }
                set { this.fiscalMemorySerialNumber = value; }
            }

            public DateTime OpenDate
            {
                get { return this.openDate; }
                set { this.openDate = value; }
            }

            public String CurrencyLabel
            {
                get { return this.currencyLabel; }
                set { this.currencyLabel = value; }
            }

            public CashTransfers CashTransfers
            {
                get { return this.cashTransfers; }
                set { this.cashTransfers = value; }
            }

            public DailySalesReportFiscalInfo FiscalInfo
            {
                get { return this.fiscalInfo; }
                set { this.fiscalInfo = value; }
            }

            #region IDeepCloneable implementation

            /// <summary>
            /// Strings and value-type fields are assigned directly, since strings are immutable.
            /// Only the two object-valued fields are cloned.
            /// </summary>
            public DailySalesReportData DeepClone()
            {
                var cloneCashTransfers = this.CashTransfers?.DeepClone();   // This code cannot be moved into the DailySalesReportData.CashTransfers
                var cloneFiscalInfo = this.FiscalInfo?.DeepClone();         // setter because the latter circumvents the SetValue method.

                return new DailySalesReportData()
                {
                    id = this.Id,
                    fiscalName = this.FiscalName,
                    number = this.Number,
                    fiscalMemorySerialNumber = this.FiscalMemorySerialNumber,
                    openDate = this.OpenDate,
                    currencyLabel = this.CurrencyLabel,
                    cashTransfers = cloneCashTransfers,
                    fiscalInfo = cloneFiscalInfo
                };
            }

            #endregion IDeepCloneable implementation

            #region Equality implementation

            public override Boolean Equals(Object obj)
                => this.Equals(obj as DailySalesReportData);

            /// <summary>
            /// Compares field by field, short-circuiting on the same reference. FiscalInfo goes
            /// through its own value-based ==, and DateTime == on OpenDate compares ticks only,
            /// ignoring DateTimeKind.
            /// </summary>
            public Boolean Equals(DailySalesReportData other)
            {
                if (Object.ReferenceEquals(this, other))
                {
                    return true;
                }

                return (other != null
                    && this.Id == other.Id
                    && this.FiscalName == other.FiscalName
                    && this.Number == other.Number
                    && this.FiscalMemorySerialNumber == other.FiscalMemorySerialNumber
                    && this.OpenDate == other.OpenDate
                    && this.CurrencyLabel == other.CurrencyLabel
                    && this.CashTransfers == other.CashTransfers
                    && this.FiscalInfo == other.FiscalInfo);
            }

            public override Int32 GetHashCode()
            {
                // Uses the 32-bit FNV offset basis and prime. The seed multiplies the basis by the
                // prime once, then each field is mixed in the same order Equals checks them.
                var hash = unchecked((Int32)2166136261 * 16777619);
                hash = (hash ^ this.Id?.GetHashCode() ?? 0) * 16777619;
                hash = (hash ^ this.FiscalName?.GetHashCode() ?? 0) * 16777619;
                hash = (hash ^ this.Number.GetHashCode()) * 16777619;
                hash = (hash ^ this.FiscalMemorySerialNumber?.GetHashCode() ?? 0) * 16777619;
                hash = (hash ^ this.OpenDate.GetHashCode()) * 16777619;
                hash = (hash ^ this.CurrencyLabel?.GetHashCode() ?? 0) * 16777619;
                hash = (hash ^ this.CashTransfers?.GetHashCode() ?? 0) * 16777619;
                hash = (hash ^ this.FiscalInfo?.GetHashCode() ?? 0);
                return hash;
            }

            public static Boolean operator == (DailySalesReportData item1, DailySalesReportData item2)
            {
                // Covers the same reference and both-null. When exactly one side is null, the next
                // check returns false.
                if (Object.Equals(item1, item2))
                {
                    return true;
                }
                if (Object.Equals(item1, null) || Object.Equals(item2, null))
                {
                    return false;
                }
                return item1.Equals(item2);
            }

            public static Boolean operator != (DailySalesReportData item1, DailySalesReportData item2)
                => !(item1 == item2);

            #endregion Equality implementation

            #region IDeepCloneable implementation

            /// <summary>
            /// The non-generic interface member forwards to the typed DeepClone.
            /// </summary>
            Object IDeepCloneable.DeepClone()
                => this.DeepClone();

            #endregion IDeepCloneable implementation
        }

        #endregion Internal types
    }
}
