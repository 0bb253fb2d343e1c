/*
 * Reads and writes entry columns as domain types: dates are stored as longs, identifiers as
 * strings, and receipt numbers are split into number, year and month. Getters are public and parse
 * or cast the stored value. Setters are internal, convert back and return the same entry so calls
 * can be chained, for example entry.SetUUID(id).SetSendingCount(1).
 */
using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Domain.Helpers;
using System;

namespace WellaLio.Storage.Indexing.Domain.Extensions
{
    internal static class EntryExtensions
    {
        /// <summary>
        /// The long form comes from DateToLongConverter; GetDate uses ConvertBack and SetDate uses
        /// Convert, so a value set here reads back through the same pair.
        /// </summary>
        public static DateTimeOffset GetDate(this DatedEntry self) =>
            DateToLongConverter.ConvertBack(self.Date);

        internal static TEntry SetDate<TEntry>(this TEntry self, DateTimeOffset dateTimeOffset)
            where TEntry : DatedEntry
        {
            self.Date = DateToLongConverter.Convert(dateTimeOffset);
            return self;
        }

        /// <summary>
        /// Explicit cast from the stored CashRegisterCode; SetCashRegisterCode casts the other way,
        /// to a string.
        /// </summary>
        public static ORPCode GetCashRegisterCode(this RegistrationRequestEntry self) => (ORPCode)self.CashRegisterCode;

        internal static ReceiptRegistrationRequestEntry SetCashRegisterCode(
            this ReceiptRegistrationRequestEntry self,
            ORPCode cashRegisterCode)
        {
            self.CashRegisterCode = (string)cashRegisterCode;
            return self;
        }

        public static Guid GetUUID(this RegistrationRequestEntry self) => GetUUID(self.UUID);

        /// <summary>
        /// Shared parser for UUID, OriginUUID and RequestUUID; Guid.Parse throws on null or
        /// malformed text, so these getters need the column to be set.
        /// </summary>
        private static Guid GetUUID(string uuid) => Guid.Parse(uuid);

        internal static TEntry SetUUID<TEntry>(this TEntry self, Guid uuid)
            where TEntry : RegistrationRequestEntry
        {
            // Guid.ToString() writes the 36-character hyphenated form, which Guid.Parse reads
            // back.
            self.UUID = uuid.ToString();
            return self;
        }

        public static Guid GetOriginUUID(this RegistrationRequestEntry self) => GetUUID(self.OriginUUID);

        internal static TEntry SetOriginUUID<TEntry>(this TEntry self, Guid uuid)
            where TEntry : RegistrationRequestEntry
        {
            self.OriginUUID = uuid.ToString();
            return self;
        }

        public static Guid GetInternalId(this RegistrationRequestEntry self) => Guid.Parse(self.InternalId);

        internal static TEntry SetInternalId<TEntry>(this TEntry self, Guid internalId)
            where TEntry : RegistrationRequestEntry
        {
            self.InternalId = internalId.ToString();
            return self;
        }

        /// <summary>
        /// A null column gives a null ID, and SetExternalId(null) stores null, so the optional
        /// value round-trips.
        /// </summary>
        public static ID? GetExternalId(this RegistrationRequestEntry self) =>
            self.ExternalId is string externalId
                ? new ID(externalId)
                : (ID?)null;

        internal static TEntry SetExternalId<TEntry>(this TEntry self, ID? externalId)
            where TEntry : RegistrationRequestEntry
        {
            self.ExternalId = externalId?.ToString();
            return self;
        }

        public static uint GetSendingCount(this RegistrationRequestEntry self) => self.SendingCount;

        internal static TEntry SetSendingCount<TEntry>(this TEntry self, uint sendingCount)
            where TEntry : RegistrationRequestEntry
        {
            self.SendingCount = sendingCount;
            return self;
        }

        public static bool GetIsProcessed(this RegistrationResponseEntry self) => self.IsProcessed;

        public static Guid GetRequestUUID(this RegistrationResponseEntry self) => GetUUID(self.RequestUUID);

        public static ReceiptNumberId GetReceiptNumberId(this ReceiptRegistrationRequestEntry self)
        {
            // This explicit check also covers GetReceiptId, which calls this method first.
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            var receiptNumber = self.GetReceiptNumber();
            // Year and month are stored in narrow unsigned columns and go through int before the
            // casts to Year and Month.
            var year = (Year)(int)self.ReceiptNumberYear;
            var month = (Month)(int)self.ReceiptNumberMonth;
            return new ReceiptNumberId(year, month, receiptNumber);
        }

        public static ReceiptId GetReceiptId(this ReceiptRegistrationRequestEntry self)
        {
            var receiptNumberId = self.GetReceiptNumberId();
            var cashRegisterCode = (ORPCode)self.CashRegisterCode;
            return new ReceiptId(cashRegisterCode, receiptNumberId);
        }

        public static ReceiptNumber GetReceiptNumber(this ReceiptRegistrationRequestEntry self) =>
            (ReceiptNumber)self.ReceiptNumber;

        internal static ReceiptRegistrationRequestEntry SetReceiptNumberId(
            this ReceiptRegistrationRequestEntry self,
            ReceiptNumberId receiptNumberId)
        {
            // Written as uint, ushort and byte, the widths that GetReceiptNumberId reads back.
            self.ReceiptNumber = receiptNumberId.Number.ToUInt32();
            self.ReceiptNumberYear = receiptNumberId.Year.ToUInt16();
            self.ReceiptNumberMonth = receiptNumberId.Month.ToByte();
            return self;
        }
    }
}
