/*
 * Fluent setters for storage, registration, response and receipt entries. Each assigns one or a
 * few fields on the passed object and returns that same object, so calls can be chained while an
 * entry is built. Identifiers such as Guids and cash register codes are stored as strings. The
 * final method starts an asynchronous read of backup records for a memory entry and hands back the
 * reader's task.
 */
namespace ConflictResolution
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    static class EntryExtensions
    {
        /// <summary>
        /// The entry is changed in place, not copied. The returned reference is the argument
        /// itself, typed as TEntry so that chained calls keep access to subtype members.
        /// </summary>
        internal static TEntry WithAddress<TEntry>(this TEntry item, uint address) where TEntry : Exchange.StorageEntry
        {
            item.Address = address;

            return item;
        }

        internal static TEntry WithBlocksCount<TEntry>(this TEntry item, uint blocksCount) where TEntry : Exchange.StorageEntry
        {
            item.BlocksCount = blocksCount;

            return item;
        }

        internal static TEntry WithDate<TEntry>(this TEntry item, System.DateTimeOffset date) where TEntry : Storage.DatedEntry
        {
            // Date does not receive the offset as given but the value returned by the timestamp
            // conversion.
            item.Date = Commands.TimestampConversion.ToUtcTicks(date);

            return item;
        }

        internal static TEntry WithEntityCashRegisterCode<TEntry>(this TEntry item, WellaLio.ORPCode orp) where TEntry : CashRegister.CashRegisterEntry
        {
            // The explicit cast uses the code type's string conversion. The receipt and location
            // registration setters below apply the same conversion.
            item.CashRegisterCode = (string)orp;

            return item;
        }

        internal static Replies.ReceiptRequestEntry WithReceiptCashRegisterCode(this Replies.ReceiptRequestEntry value, WellaLio.ORPCode orp)
        {
            value.CashRegisterCode = (string)orp;
            return value;
        }

        internal static App.Printing.Storage.LocationRegistration WithRecordCashRegisterCode(this App.Printing.Storage.LocationRegistration value, WellaLio.ORPCode orp)
        {
            value.CashRegisterCode = (string)orp;
            return value;
        }

        internal static TEntry WithIsProcessed<TEntry>(this TEntry entry, bool value) where TEntry : App.Printing.Storage.ResponseBase
        {
            entry.IsProcessed = value;
            return entry;
        }

        internal static TEntry WithSendingCount<TEntry>(this TEntry entry, uint value) where TEntry : App.Printing.Storage.RegistrationBase
        {
            entry.SendingCount = value;
            return entry;
        }

        internal static TEntry WithInternalId<TEntry>(this TEntry entry, System.Guid value) where TEntry : App.Printing.Storage.RegistrationBase
        {
            // Guid.ToString() without a format gives the hyphenated 36-character form. InternalId,
            // UUID, RequestUUID and OriginUUID therefore all share one text layout.
            entry.InternalId = value.ToString();
            return entry;
        }

        internal static TEntry WithExternalId<TEntry>(this TEntry entry, WellaLio.Core.Data.ID value) where TEntry : App.Printing.Storage.RegistrationBase
        {
            // A null id leaves ExternalId null instead of throwing. The Guid setters have no such
            // case because Guid is a value type.
            entry.ExternalId = value?.ToString();
            return entry;
        }

        internal static TEntry WithUuid<TEntry>(this TEntry entry, System.Guid value) where TEntry : App.Printing.Storage.RegistrationBase
        {
            entry.UUID = value.ToString();
            return entry;
        }

        internal static TEntry WithRequestUuid<TEntry>(this TEntry entry, global::System.Guid value) where TEntry : App.Printing.Storage.ResponseBase
        {
            entry.RequestUUID = value.ToString();

            return entry;
        }

        internal static TEntry WithOriginUuid<TEntry>(this TEntry entry, global::System.Guid value) where TEntry : App.Printing.Storage.RegistrationBase
        {
            entry.OriginUUID = value.ToString();
            return entry;
        }

        internal static Replies.ReceiptRequestEntry WithReceiptNumber(this Replies.ReceiptRequestEntry value, WellaLio.Core.Data.ReceiptNumberId id)
        {
            // The receipt id is split into three fields: number, year and month, narrowed to 32,
            // 16 and 8 bits respectively.
            value.ReceiptNumber = id.Number.ToUInt32();
            value.ReceiptNumberYear = id.Year.ToUInt16();
            value.ReceiptNumberMonth = id.Month.ToByte();
            return value;
        }

        /// <exception cref="ArgumentNullException"/>
        internal static Task<BlockStorage.RecordSummary> BuildEntryListAsync(this CashRegister.DefaultMemoryEntry item, CollectionExtensions.CertificateMemory memory, CollectionExtensions.BlockSource writer, CancellationToken stoppingToken)
        {
            // This method is not async, so the throw happens at call time rather than being stored
            // inside the returned task.
            if (item == null)
            {
                throw new ArgumentNullException(Messages.Strings.Y());
            }

            // Each call builds a new reader over the entry, memory and block source and returns
            // its ReadAsync task without awaiting it.
            return new CollectionExtensions.BackupRecordReader(item, memory, writer).ReadAsync(stoppingToken);
        }
    }
}
