/*
 * Models one daily sales report as a versionable resource whose stored values all live in a
 * private nested data object, so that equality, hashing and deep cloning all work on that one
 * object. Public properties read and write the data fields directly, and the deposit and
 * withdrawal figures are computed from CashTransfers on each read. A report is built with Create,
 * then closed once through Close or CloseManually, which check the state, match the fiscal info
 * number against Number, and record the status and close date. DeepClone copies the data object,
 * builds a new report from it and gives it this report's version.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Data;
using CyroRex.Portos.Core.Models.Primitives;
using CyroRex.Portos.Core.Validators;
using CyroRex.Validation;

namespace CyroRex.Portos.Core.Models
{
    public sealed class DailySalesReport : VersionableResource, IDeepCloneable<DailySalesReport>
    {
        /// <summary>
        /// One validator instance is shared by every report and handed to the base constructor
        /// together with the resource name.
        /// </summary>
        private static readonly DailySalesReportValidator validator = new DailySalesReportValidator();
        /// <summary>
        /// Holds every stored value; all properties delegate here, and Equals and GetHashCode look
        /// only at this object, so any new stored value must be added here to take part in equality
        /// and cloning.
        /// </summary>
        private readonly DailySalesReportData data;

        public DailySalesReport() : base("dailySalesReports", validator)
        {
            // A fresh data object starts with an empty CashTransfers, so the deposit and
            // withdrawal properties can be read on a new report; Id, State and the other values
            // keep their defaults.
            data = new DailySalesReportData();
        }

        /// <summary>
        /// Id is the key and is also what GetId returns.
        /// </summary>
        [Key]
        public string Id
        {
            get => data.id;
            set => data.id = value;
        }
        public string FiscalName
        {
            get => data.fiscalName;
            set => data.fiscalName = value;
        }

        public uint Number
        {
            get => data.number;
            set => data.number = value;
        }

        public string FiscalMemorySerialNumber
        {
            get => data.fiscalMemorySerialNumber;
            set => data.fiscalMemorySerialNumber = value;
        }

        public DateTime OpenDate
        {
            get => data.openDate;
            set => data.openDate = value;
        }

        public DateTime? CloseDate
        {
            get => data.closeDate;
            set => data.closeDate = value;
        }

        public string CurrencyLabel
        {
            get => data.currencyLabel;
            set => data.currencyLabel = value;
        }

        public CashTransfers CashTransfers
        {
            get => data.cashTransfers;
            set => data.cashTransfers = value;
        }

        public DailySalesReportFiscalInfo FiscalInfo
        {
            get => data.fiscalInfo;
            set => data.fiscalInfo = value;
        }

        public DailySalesReportStatus State
        {
            get => data.state;
            set => data.state = value;
        }

        /// <summary>
        /// Only the Open status counts as open; a status that is none of Open, Closed or
        /// ManuallyClosed makes both IsOpen and IsClosed false.
        /// </summary>
        public bool IsOpen => State == DailySalesReportStatus.Open;

        public bool IsClosed => State == DailySalesReportStatus.Closed || State == DailySalesReportStatus.ManuallyClosed;

        /// <summary>
        /// Summed on every read from the deposits in CashTransfers, with CurrencyLabel passed to
        /// SumOrCreateDefault along with the amounts; DepositsCount walks the same deposits again.
        /// </summary>
        public Price DepositsAmount => CashTransfers.GetDeposits().Select(i => i.Amount).SumOrCreateDefault(CurrencyLabel);

        /// <summary>
        /// Counted on each read; the int from Count() is cast to uint.
        /// </summary>
        public uint DepositsCount => (uint)CashTransfers.GetDeposits().Count();

        /// <summary>
        /// Same computation as DepositsAmount, over the withdrawals.
        /// </summary>
        public Price WithdrawalsAmount => CashTransfers.GetWithdrawals().Select(i => i.Amount).SumOrCreateDefault(CurrencyLabel);

        public uint WithdrawalsCount => (uint)CashTransfers.GetWithdrawals().Count();

        /// <summary>
        /// Sets only the five given values; Id and CloseDate stay null and State keeps the enum
        /// default until set elsewhere.
        /// </summary>
        public static DailySalesReport Create(uint number, string fiscalMemorySerialNumber, DateTime openDate, string currencyLabel, string fiscalName)
        {
            return new DailySalesReport
            {
                Number = number,
                FiscalMemorySerialNumber = fiscalMemorySerialNumber,
                OpenDate = openDate,
                CurrencyLabel = currencyLabel,
                FiscalName = fiscalName,
            };
        }

        /// <summary>
        /// Regular close: a fiscal info context is required, and its number must match this
        /// report's Number.
        /// </summary>
        public void Close(DateTime closeDate, IDailySalesReportFiscalInfoContext fiscalInfoContext)
        {
            Close(closeDate, fiscalInfoContext, false);
        }

        /// <summary>
        /// Manual close without fiscal info; whatever FiscalInfo the report already has is kept.
        /// </summary>
        public void CloseManually(DateTime closeDate)
        {
            Close(closeDate, null, true);
        }

        public void CloseManually(DateTime closeDate, IDailySalesReportFiscalInfoContext fiscalInfoContext)
        {
            Close(closeDate, fiscalInfoContext, true);
        }

        /// <summary>
        /// Shared close path. Checks run in order: an already Closed or ManuallyClosed report
        /// throws InvalidOperationException first, then a missing context throws only for a regular
        /// close, then a context whose number differs from Number throws ArgumentException. Nothing
        /// is changed until all checks pass, so a failed call leaves the report as it was; for
        /// example, a report with Number 7 given a context numbered 8 throws and keeps its state,
        /// dates and FiscalInfo.
        /// </summary>
        private void Close(DateTime closeDate, IDailySalesReportFiscalInfoContext fiscalInfoContext, bool manuallyClosed)
        {
            if (IsClosed == true)
            {
                throw new InvalidOperationException("Cannot perform close on daily sales report that is aleady marked as closed.");
            }

            if (manuallyClosed == false && fiscalInfoContext == null)
            {
                throw new ArgumentNullException(nameof(fiscalInfoContext));
            }
            // A manual close may still carry fiscal info; when it does, the same number check
            // applies.
            if (fiscalInfoContext != null)
            {
                // Number is a uint and is cast to DailySalesReportNumber to compare with the
                // context's number.
                if (fiscalInfoContext.Number != (DailySalesReportNumber)Number)
                {
                    throw new ArgumentException($"Cannot apply fiscal info closing result with number '{fiscalInfoContext.Number}' to daily sales report with number '{Number}'.", nameof(fiscalInfoContext));
                }

                // The context's FiscalInfo object is assigned as it is, not cloned, so the report
                // and the context share it.
                FiscalInfo = fiscalInfoContext.FiscalInfo;
            }

            // After this IsClosed is true, so a second Close or CloseManually call throws.
            State = manuallyClosed ? DailySalesReportStatus.ManuallyClosed : DailySalesReportStatus.Closed;
            CloseDate = closeDate;
        }

        public override string GetId() => Id;

        /// <summary>
        /// The clone gets its own data object with cloned CashTransfers and FiscalInfo, and
        /// SetVersionFrom then gives it this report's version.
        /// </summary>
        public DailySalesReport DeepClone()
        {
            var result = Create(data.DeepClone());
            result.SetVersionFrom(this);
            return result;
        }

        #region Equals
        /// <summary>
        /// The hash comes from the data object; since every property is settable, it changes
        /// whenever a stored value changes, so a report should not be edited while it is a key in a
        /// hash-based collection.
        /// </summary>
        public override int GetHashCode()
        {
            return data.GetHashCode();
        }
        public override bool Equals(object obj) => obj is DailySalesReport other && Equals(other);
        public bool Equals(DailySalesReport other) => Equals(this, other);

        /// <summary>
        /// The same reference, including both null, is equal and one null is not; otherwise the two
        /// data objects are compared field by field through their == operator. The base class
        /// version is not part of the comparison.
        /// </summary>
        public static bool Equals(DailySalesReport first, DailySalesReport second)
        {
            if (object.ReferenceEquals(first, second) == true)
            {
                return true;
            }
            if (first is null || second is null)
            {
                return false;
            }

            return first.data == second.data;
        }

        public static bool operator ==(DailySalesReport first, DailySalesReport second) => Equals(first, second);
        public static bool operator !=(DailySalesReport first, DailySalesReport second) => !Equals(first, second);
        #endregion //Equals

        /// <summary>
        /// Called by DeepClone: starts from a normal new report and then overwrites the values of
        /// its fresh data object with those of the given one.
        /// </summary>
        private static DailySalesReport Create(DailySalesReportData dsrData)
        {
            var result = new DailySalesReport();
            result.Initialize(dsrData);
            return result;
        }

        /// <summary>
        /// Copies each value from the given data object into this report's own data, so the report
        /// keeps its own data instance while sharing the given CashTransfers and FiscalInfo
        /// references; a null argument throws ArgumentNullException before anything is copied.
        /// </summary>
        private void Initialize(DailySalesReportData dsrData)
        {
            if (dsrData is null)
            {
                throw new ArgumentNullException(nameof(dsrData));
            }

            Id = dsrData.Id;
            FiscalName = dsrData.FiscalName;
            Number = dsrData.Number;
            FiscalMemorySerialNumber = dsrData.FiscalMemorySerialNumber;
            OpenDate = dsrData.OpenDate;
            CloseDate = dsrData.CloseDate;
            CurrencyLabel = dsrData.CurrencyLabel;
            CashTransfers = dsrData.CashTransfers;
            FiscalInfo = dsrData.FiscalInfo;
            State = dsrData.State;
        }

        #region IDeepCloneable
        object IDeepCloneable.DeepClone() => DeepClone();
        #endregion //IDeepCloneable

        /// <summary>
        /// Plain holder of every stored report value, with its own deep clone, equality and hash so
        /// the outer class can delegate those to it.
        /// </summary>
        private sealed class DailySalesReportData : IDeepCloneable<DailySalesReportData>
        {
            internal string id;
            internal string fiscalName;
            internal uint number;
            internal string fiscalMemorySerialNumber;
            internal DateTime openDate;
            internal DateTime? closeDate;
            internal string currencyLabel;
            internal CashTransfers cashTransfers;
            internal DailySalesReportFiscalInfo fiscalInfo;
            internal DailySalesReportStatus state;

            public DailySalesReportData()
            {
                // cashTransfers is the only field given a value here; it must stay non-null for
                // DeepClone below.
                cashTransfers = new CashTransfers();
            }

            public string Id
            {
                get => id;
                set => id = value;
            }
            public string FiscalName
            {
                get => fiscalName;
                set => fiscalName = value;
            }
            public uint Number
            {
                get => number;
                set => number = value;
            }
            public string FiscalMemorySerialNumber
            {
                get => fiscalMemorySerialNumber;
                set => fiscalMemorySerialNumber = value;
            }
            public DateTime OpenDate
            {
                get => openDate;
                set => openDate = value;
            }
            public DateTime? CloseDate
            {
                get => closeDate;
                set => closeDate = value;
            }
            public string CurrencyLabel
            {
                get => currencyLabel;
                set => currencyLabel = value;
            }
            public CashTransfers CashTransfers
            {
                get => cashTransfers;
                set => cashTransfers = value;
            }
            public DailySalesReportFiscalInfo FiscalInfo
            {
                get => fiscalInfo;
                set => fiscalInfo = value;
            }

            public DailySalesReportStatus State
            {
                get => state;
                set => state = value;
            }

            /// <summary>
            /// CashTransfers is cloned without a null check, while FiscalInfo uses ?. and may stay
            /// null. Strings, numbers, dates and the status are copied by assignment.
            /// </summary>
            public DailySalesReportData DeepClone()
            {
                var cashTransfers = this.CashTransfers.DeepClone();
                var fiscalInfo = this.FiscalInfo?.DeepClone();
                return new DailySalesReportData
                {
                    id = Id,
                    fiscalName = FiscalName,
                    number = Number,
                    fiscalMemorySerialNumber = FiscalMemorySerialNumber,
                    openDate = OpenDate,
                    closeDate = closeDate,
                    currencyLabel = CurrencyLabel,
                    cashTransfers = cashTransfers,
                    fiscalInfo = fiscalInfo,
                    state = state,
                };
            }

            public override bool Equals(object obj) => obj is DailySalesReportData other && Equals(other);
            public bool Equals(DailySalesReportData other) => Equals(this, other);

            /// <summary>
            /// All ten fields must match; CashTransfers and FiscalInfo are compared with their own
            /// == operators.
            /// </summary>
            public static bool Equals(DailySalesReportData first, DailySalesReportData second)
            {
                if (object.ReferenceEquals(first, second) == true)
                {
                    return true;
                }
                if (first is null || second is null)
                {
                    return false;
                }

                return first.Id == second.Id
                    && first.FiscalName == second.FiscalName
                    && first.Number == second.Number
                    && first.FiscalMemorySerialNumber == second.FiscalMemorySerialNumber
                    && first.OpenDate == second.OpenDate
                    && first.CloseDate == second.CloseDate
                    && first.CurrencyLabel == second.CurrencyLabel
                    && first.CashTransfers == second.CashTransfers
                    && first.FiscalInfo == second.FiscalInfo
                    && first.State == second.State
                    ;
            }
            /// <summary>
            /// Combines the ten fields by multiplying the running value by a fixed constant and
            /// XORing in each field's hash; unchecked lets the multiplication wrap on overflow
            /// instead of throwing.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    int hashCode = -2128831035;
                    hashCode = ((hashCode * 16777619) ^ Id?.GetHashCode()) ?? 0;
                    hashCode = ((hashCode * 16777619) ^ FiscalName?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 16777619) ^ Number.GetHashCode();
                    hashCode = ((hashCode * 16777619) ^ FiscalMemorySerialNumber?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 16777619) ^ OpenDate.GetHashCode();
                    hashCode = ((hashCode * 16777619) ^ CloseDate?.GetHashCode()) ?? 0;
                    hashCode = ((hashCode * 16777619) ^ CurrencyLabel?.GetHashCode()) ?? 0;
                    hashCode = ((hashCode * 16777619) ^ CashTransfers?.GetHashCode()) ?? 0;
                    hashCode = ((hashCode * 16777619) ^ FiscalInfo?.GetHashCode()) ?? 0;
                    hashCode = (hashCode * 16777619) ^ State.GetHashCode();
                    return hashCode;
                }
            }

            public static bool operator ==(DailySalesReportData first, DailySalesReportData other) => Equals(first, other);
            public static bool operator !=(DailySalesReportData first, DailySalesReportData other) => !Equals(first, other);

            #region IDeepCloneable
            object IDeepCloneable.DeepClone() => DeepClone();
            #endregion //IDeepCloneable
        }
    }
}
