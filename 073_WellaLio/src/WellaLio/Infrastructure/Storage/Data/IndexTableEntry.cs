using System;
using WellaLio.Core.Data;
using SQLite;

namespace WellaLio.Infrastructure.Storage.Data
{
    /// <summary>
    /// Represents index table entry.
    /// </summary>
    [Table("IndexTableEntries")]
    internal sealed class IndexTableEntry : IRepositoryModel<int>
    {
        /// <summary>
        /// This constructor is mandatory. It's used for deserialization.
        /// </summary>
        [Obsolete("Used for deserialization only")]
        public IndexTableEntry()
        { }

        /// <summary>
        /// Value-typed arguments are stored in their column form so that queries in
        /// IndexTableEntryQuery can compare raw values; the date is stored as ticks and the
        /// identifiers as strings.
        /// </summary>
        public IndexTableEntry(
            uint address,
            uint blocksCount,
            IndexTableEntryType type,
            DateTimeOffset? date = null,
            ORPCode cashRegisterCode = null,
            bool? isProcessed = null,
            Guid? uuid = null,
            Guid? originUuid = null,
            Guid? internalId = null,
            ID externalId = null,
            uint? sendingCount = null,
            uint? receiptNumber = null)
        {
            Address = address;
            BlocksCount = blocksCount;
            Type = type;
            // Stores the ticks of the offset's clock time, not its UTC instant, so a non-UTC
            // offset is written as a different instant than GetDate reads back as UTC.
            // EnsureContentMatch compares the same raw ticks, so both places must change together.
            Date = date?.Ticks;
            UUID = uuid?.ToString();
            OriginUUID = originUuid?.ToString();
            InternalId = internalId?.ToString();
            ExternalId = externalId?.ToString();
            CashRegisterCode = cashRegisterCode?.ToString();
            IsProcessed = isProcessed;
            SendingCount = sendingCount;
            ReceiptNumber = receiptNumber;
        }

        /// <summary>
        /// Row id.
        /// </summary>
        [Column("Id")]
        [PrimaryKey, NotNull, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Address of the first block.
        /// </summary>
        [Column("Address")]
        [NotNull, Unique]
        public uint Address { get; set; }

        /// <summary>
        /// Length of record - count of storage blocks.
        /// </summary>
        [Column("BlocksCount")]
        [NotNull]
        public uint BlocksCount { get; set; }

        /// <summary>
        /// Record type.
        /// </summary>
        [Column("Type")]
        [NotNull]
        public IndexTableEntryType Type { get; set; }

        /// <summary>
        /// Creation date (item header or response header).
        /// </summary>
        /// <remarks>Stored in UTC.</remarks>
        [Column("Date")]
        public long? Date { get; set; }

        /// <summary>
        /// Item header cash register code.
        /// </summary>
        [Column("ORP")]
        [MaxLength(17)]
        public string CashRegisterCode { get; set; }

        /// <summary>
        /// Request or response UUID.
        /// </summary>
        [Column("UUID")]
        [MaxLength(36)]
        public string UUID { get; set; }

        /// <summary>
        /// Response UUID related to the request UUID.
        /// </summary>
        [Column("OriginUUID")]
        [MaxLength(36)]
        public string OriginUUID { get; set; }

        /// <summary>
        /// Internal item id sent by the client.
        /// </summary>
        [Column("InternalId")]
        [MaxLength(36)]
        public string InternalId { get; set; }

        /// <summary>
        /// External item id as reported by the server.
        /// </summary>
        [Column("ExternalId")]
        [MaxLength(40)]
        public string ExternalId { get; set; }

        /// <summary>
        /// Determines whether item was already processed - depends on its type.
        /// </summary>
        /// <remarks>Ie. queued records, submitted to the server, etc.</remarks>
        [Column("IsProcessed")]
        public bool? IsProcessed { get; set; }

        /// <summary>
        /// Determines amounts of record submission to the server.
        /// </summary>
        [Column("SendingCount")]
        public uint? SendingCount { get; set; }

        /// <summary>
        /// Receipt number as reported by the cash register.
        /// </summary>
        [Column("ReceiptNumber")]
        public uint? ReceiptNumber { get; set; }

        /// <summary>
        /// Address of the next block.
        /// </summary>
        [Ignore]
        public uint NextEntryAddress => Address + BlocksCount;

        /// <summary>
        /// Address of the last block of this entry.
        /// </summary>
        [Ignore]
        public uint LastBlockAddress => Address + BlocksCount - 1;

        /// <summary>
        /// Reads the stored ticks as UTC and converts them to the local time zone, so the offset of
        /// the result follows the machine running the code.
        /// </summary>
        public DateTimeOffset? GetDate()
        {
            return Date == null ? (DateTimeOffset?)null : new DateTime(Date.Value, DateTimeKind.Utc).ToLocalTime();
        }

        public ORPCode GetCashRegisterCode()
        {
            // A null column is passed straight to the ORPCode conversion; how that conversion
            // handles null decides the result.
            return (ORPCode)CashRegisterCode;
        }

        public Guid? GetUUID()
        {
            // Throws FormatException if the column holds text that is not a GUID.
            return UUID == null ? (Guid?)null : new Guid(UUID);
        }

        public Guid? GetOriginUUID()
        {
            return OriginUUID == null ? (Guid?)null : new Guid(OriginUUID);
        }

        public Guid? GetInternalId()
        {
            return InternalId == null ? (Guid?)null : new Guid(InternalId);
        }

        public ID GetExternalId()
        {
            return ExternalId == null ? null : new ID(ExternalId);
        }

        public ReceiptNumber? GetReceiptNumber()
        {
            return ReceiptNumber == null ? (ReceiptNumber?)null : (ReceiptNumber)ReceiptNumber.Value;
        }

        /// <summary>
        /// Compares values to completely validate index and journal consistency.
        /// </summary>
        /// <exception cref="ArgumentNullException">Content is null.</exception>
        /// <exception cref="InvalidOperationException">Mismatching values.</exception>
        public void EnsureContentMatch(IStorageWriteData content)
        {
            if (content == null)
                throw new ArgumentNullException(nameof(content));

            // Compares raw ticks, so two dates holding the same instant under different offsets
            // count as a mismatch.
            if (Date != content.Date.Ticks)
                throw new InvalidOperationException("Create date mismatch.");

            if (Type != content.Type)
                throw new InvalidOperationException("Entry type mismatch.");

            // A content without an ORP code skips this check, so an index entry that does carry a
            // code still matches it.
            if (content.ORPCode != null && !content.ORPCode.Equals(GetCashRegisterCode()))
                throw new InvalidOperationException("ORP Code mismatch.");

            // Lifted comparison: null equals null, and null never equals a value, so both sides
            // must lack a receipt number or both must hold the same one.
            if (content.ReceiptNumber != GetReceiptNumber())
                throw new InvalidOperationException("ReceiptNumber mismatch.");

            if (content.SendingCount != SendingCount)
                throw new InvalidOperationException("SendingCount mismatch.");

            if (content.UUID != GetUUID())
                throw new InvalidOperationException("UUID mismatch.");

            // Uses the same message as the UUID check above, so the text alone does not tell the
            // two failures apart.
            if (content.OriginUUID != GetOriginUUID())
                throw new InvalidOperationException("UUID mismatch.");
        }

        /// <summary>
        /// Enforces strict rules during creation.
        /// </summary>
        /// <exception cref="ArgumentNullException">Entry is null.</exception>
        public static IndexTableEntry Create(IStorageWriteResult entry)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            uint address = entry.GetFirstBlockAddress();
            uint blocksCount = entry.GetCount();

            IndexTableEntryType type;
            DateTimeOffset? date;
            ORPCode cashRegisterCode;
            bool? isProcessed;
            Guid? uuid;
            Guid? originUuid;
            Guid? internalId;
            ID externalId;
            uint? sendingCount;
            uint? receiptNumber;

            // The content is read only when both the header and the content are ready; otherwise
            // the entry keeps only its address and length.
            bool containsContent = entry.IsHeaderReady() && entry.IsContentReady();

            if (containsContent)
            {
                IStorageWriteData content = entry.GetHeaderAndContent();

                type = content.Type;
                date = content.Date;
                cashRegisterCode = content.ORPCode;
                isProcessed = content.IsProcessed;
                uuid = content.UUID;
                originUuid = content.OriginUUID;
                internalId = content.InternalId;
                externalId = content.ExternalId;
                sendingCount = content.SendingCount;
                receiptNumber = (uint?)content.ReceiptNumber;
            }
            else
            {
                // An incomplete write is indexed with the default type and null metadata. It still
                // takes its address, so InsertIfUniqueByAddressAsync will refuse a later complete
                // entry at the same address.
                type = default;
                date = null;
                cashRegisterCode = null;
                isProcessed = null;
                uuid = null;
                originUuid = null;
                internalId = null;
                externalId = null;
                sendingCount = null;
                receiptNumber = null;
            }

            return new IndexTableEntry(
                address, blocksCount, type, date, cashRegisterCode, isProcessed, uuid, originUuid, internalId, externalId,
                sendingCount, receiptNumber);
        }
    }
}
