/*
 * Builds filters over stored index entries by adding one predicate per call through its Query
 * base. Each method returns the same instance, so calls chain. The repository applies every
 * collected predicate as a separate Where, which combines all conditions with AND. Typed values
 * are first turned into the raw column forms: dates into UTC tick counts, identifiers and codes
 * into strings, and receipt numbers into uint. Two conflicting filters, such as two WithType calls
 * with different types, therefore leave a query that matches nothing.
 */
using System;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace WellaLio.Infrastructure.Storage.Data
{
    internal sealed class IndexTableEntryQuery : Query<IndexTableEntry>
    {
        public IndexTableEntryQuery WithAddress(uint address)
        {
            AddExpression(m => m.Address == address);
            return this;
        }

        public IndexTableEntryQuery WithType(IndexTableEntryType type)
        {
            AddExpression(m => m.Type == type);
            return this;
        }

        public IndexTableEntryQuery WithCertificateOrIdentityTypes()
        {
            // Both types sit in one predicate, so this single call matches either of them, unlike
            // two WithType calls, which would be combined with AND.
            AddExpression(m => m.Type == IndexTableEntryType.Certificate || m.Type == IndexTableEntryType.Identity);
            return this;
        }

        /// <summary>
        /// Delegates to WithReceiptTypes or WithLocationTypes, so each case matches both the
        /// request kind and the response kind. Any other RegistrationType value throws
        /// NotImplementedException.
        /// </summary>
        public IndexTableEntryQuery WithRegistrationType(RegistrationType type)
        {
            switch (type)
            {
                case RegistrationType.Receipt:
                    WithReceiptTypes();
                    break;
                case RegistrationType.Location:
                    WithLocationTypes();
                    break;
                default:
                    throw new NotImplementedException();
            }

            return this;
        }

        public IndexTableEntryQuery WithRegistrationTypes()
        {
            // Matches all four receipt and location request and response types in one predicate,
            // so the result is the union of what WithReceiptTypes and WithLocationTypes select.
            AddExpression(m =>
                m.Type == IndexTableEntryType.ReceiptRequest ||
                m.Type == IndexTableEntryType.ReceiptResponse ||
                m.Type == IndexTableEntryType.LocationRequest ||
                m.Type == IndexTableEntryType.LocationResponse);
            return this;
        }

        public IndexTableEntryQuery WithReceiptTypes()
        {
            AddExpression(m => m.Type == IndexTableEntryType.ReceiptRequest || m.Type == IndexTableEntryType.ReceiptResponse);
            return this;
        }

        public IndexTableEntryQuery WithLocationTypes()
        {
            AddExpression(m => m.Type == IndexTableEntryType.LocationRequest || m.Type == IndexTableEntryType.LocationResponse);
            return this;
        }

        public IndexTableEntryQuery WithRequestTypes()
        {
            AddExpression(m => m.Type == IndexTableEntryType.LocationRequest || m.Type == IndexTableEntryType.ReceiptRequest);
            return this;
        }

        public IndexTableEntryQuery WithResponseTypes()
        {
            AddExpression(m => m.Type == IndexTableEntryType.LocationResponse || m.Type == IndexTableEntryType.ReceiptResponse);
            return this;
        }

        public IndexTableEntryQuery WithDate(DateTime dateTime)
        {
            // Converts to UTC ticks to compare against the raw long Date column. The match needs
            // exact tick equality, so a value that differs by a single tick does not match.
            long rawValue = dateTime.ToUniversalTime().Ticks;
            AddExpression(m => m.Date == rawValue);
            return this;
        }

        public IndexTableEntryQuery WithDate(DateTimeOffsetRange range)
        {
            if (range == null)
                throw new ArgumentNullException(nameof(range));

            // An unbounded range adds no predicate, so rows with a null Date stay in the result.
            // If only From is set and its UTC ticks are 1000, only m.Date >= 1000 is added. Both
            // bounds are inclusive.
            if (!range.IsUnbounded())
            {
                if (range.From != null)
                {
                    long rawValue = range.From.Value.ToUniversalTime().Ticks;
                    AddExpression(m => m.Date >= rawValue);
                }

                if (range.To != null)
                {
                    long rawValue = range.To.Value.ToUniversalTime().Ticks;
                    AddExpression(m => m.Date <= rawValue);
                }
            }

            return this;
        }

        public IndexTableEntryQuery WithReceiptNumber(ReceiptNumber? receiptNumber)
        {
            uint? rawValue = (uint?)receiptNumber;
            AddExpression(m => m.ReceiptNumber == rawValue);
            return this;
        }

        public IndexTableEntryQuery WithReceiptNumber(ReceiptNumberRange range)
        {
            if (range == null)
                throw new ArgumentNullException(nameof(range));

            // Unlike the date range, this always excludes rows without a receipt number, even when
            // the range is unbounded.
            AddExpression(m => m.ReceiptNumber != null);

            if (!range.IsUnbounded())
            {
                if (range.From != null)
                {
                    // Bounds are inclusive: From 5 and To 7 keep receipt numbers 5, 6 and 7.
                    uint rawValue = (uint)range.From.Value;
                    AddExpression(m => m.ReceiptNumber >= rawValue);
                }

                if (range.To != null)
                {
                    uint rawValue = (uint)range.To.Value;
                    AddExpression(m => m.ReceiptNumber <= rawValue);
                }
            }

            return this;
        }

        public IndexTableEntryQuery WithCashRegisterCode(ORPCode orpCode)
        {
            // A null code becomes a null string before the comparison is built.
            string rawValue = orpCode?.ToString();
            AddExpression(m => m.CashRegisterCode == rawValue);
            return this;
        }

        public IndexTableEntryQuery WithUuid(Guid uuid)
        {
            // Guid.ToString gives the 36-character hyphenated form, the same form the entry
            // constructor stores in the UUID columns.
            string rawValue = uuid.ToString();
            AddExpression(m => m.UUID == rawValue);
            return this;
        }

        public IndexTableEntryQuery WithOriginUuid(Guid uuid)
        {
            string rawValue = uuid.ToString();
            AddExpression(m => m.OriginUUID == rawValue);
            return this;
        }

        public IndexTableEntryQuery WithOriginUuidNotEqualTo(Guid uuid)
        {
            string rawValue = uuid.ToString();
            // Keeps entries whose OriginUUID is not the given one, which excludes every entry tied
            // to that origin.
            AddExpression(m => m.OriginUUID != rawValue);
            return this;
        }

        internal IndexTableEntryQuery WithExternalId(ID externalId)
        {
            string rawValue = externalId.ToString();
            AddExpression(m => m.ExternalId == rawValue);
            return this;
        }

        internal IndexTableEntryQuery WithInternalId(Guid id)
        {
            string rawValue = id.ToString();
            AddExpression(m => m.InternalId == rawValue);
            return this;
        }

        public IndexTableEntryQuery WithProcessStatus(bool isProcessed)
        {
            // Filters on the stored flag, which is set when an entry is created or by
            // MarkAsProcessedByOriginUuidAsync.
            AddExpression(m => m.IsProcessed == isProcessed);
            return this;
        }

        public IndexTableEntryQuery WithSendingCount(uint? sendingCount)
        {
            AddExpression(m => m.SendingCount == sendingCount);
            return this;
        }
    }
}
