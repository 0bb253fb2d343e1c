/*
 * Maps one row of the IndexTableEntries table, in which each entry covers a run of BlocksCount
 * blocks starting at Address, and turns the raw stored columns into typed values. The Get methods
 * return null or default when a nullable column is empty. When text is present it is parsed, and
 * the parse throws if the text is malformed. Date is stored as a tick count and read back as a UTC
 * instant expressed in the Bratislava time zone.
 */
using Microsoft.EntityFrameworkCore;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WellaLio.StorageManagement.Migrations.Services.V1
{
    [Table("IndexTableEntries")]
    internal sealed class IndexTableEntry
    {
        /// <summary>
        /// Primary key.
        /// </summary>
        [Column("Id")]
        public int Id { get; set; }

        [Column("Address")]
        public uint Address { get; set; }

        [Column("BlocksCount")]
        public uint BlocksCount { get; set; }

        [Column("Type")]
        public MemoryEntryType Type { get; set; }

        [Column("Date")]
        public long? Date { get; set; }

        /// <summary>
        /// The property is named CashRegisterCode but is stored in the column named ORP, which
        /// holds at most 17 characters.
        /// </summary>
        [Column("ORP")]
        [MaxLength(17)]
        public string CashRegisterCode { get; set; }

        [Column("UUID")]
        [MaxLength(36)]
        public string UUID { get; set; }

        [Column("OriginUUID")]
        [MaxLength(36)]
        public string OriginUUID { get; set; }

        [Column("InternalId")]
        [MaxLength(36)]
        public string InternalId { get; set; }

        [Column("ExternalId")]
        [MaxLength(40)]
        public string ExternalId { get; set; }

        [Column("IsProcessed")]
        public bool? IsProcessed { get; set; }

        [Column("SendingCount")]
        public uint? SendingCount { get; set; }

        [Column("ReceiptNumber")]
        public uint? ReceiptNumber { get; set; }

        /// <summary>
        /// The address of the first block after this entry: Address 10 with BlocksCount 3 gives 13.
        /// </summary>
        [NotMapped]
        public uint NextEntryAddress => (Address + BlocksCount);

        /// <summary>
        /// The address of this entry's final block: Address 10 with BlocksCount 3 gives 12. With
        /// BlocksCount 0 the result is one below Address, and if Address is also 0 the unsigned
        /// arithmetic wraps to uint.MaxValue.
        /// </summary>
        [NotMapped]
        public uint LastBlockAddress => ((Address + BlocksCount) - 1);

        /// <summary>
        /// Relies on ORPCode's explicit conversion from string.
        /// </summary>
        public ORPCode GetCashRegisterCode() => (ORPCode)CashRegisterCode;

        public DateTimeOffset? GetDateOrDefault()
        {
            if (!Date.HasValue)
            {
                return default;
            }
            else
            {
                // The stored long is taken as ticks in UTC. The cast gives a zero offset, and
                // ConvertTime then expresses the same instant with Bratislava's offset.
                DateTime utcDateTime = new(Date.Value, DateTimeKind.Utc);
                DateTimeOffset result = TimeZoneInfo.ConvertTime((DateTimeOffset)utcDateTime, global::GarleLia.Results.BratislavaTimeZoneHolder.BratislavaTimeZone);
                return result;
            }
        }

        public Guid? GetUUID()
        {
            if (UUID is null)
            {
                return default;
            }
            else
            {
                // Guid.Parse throws FormatException for malformed or empty text. GetOriginUUID and
                // GetInternalId follow the same rule.
                return Guid.Parse(UUID);
            }
        }

        public Guid? GetOriginUUID()
        {
            if (OriginUUID is null)
            {
                return default;
            }
            else
            {
                return Guid.Parse(OriginUUID);
            }
        }

        public Guid? GetInternalId()
        {
            if (InternalId is null)
            {
                return default;
            }
            else
            {
                return Guid.Parse(InternalId);
            }
        }

        public ID GetExternalId()
        {
            if (ExternalId is null)
            {
                // A missing column yields default(ID) rather than an ID built from an empty value.
                return default;
            }
            else
            {
                return new ID(ExternalId);
            }
        }

        public ReceiptNumber? GetReceiptNumberOrDefault()
        {
            if (!ReceiptNumber.HasValue)
            {
                return default;
            }
            else
            {
                // Uses ReceiptNumber's explicit conversion from uint.
                return (ReceiptNumber)ReceiptNumber.Value;
            }
        }
    }
}
