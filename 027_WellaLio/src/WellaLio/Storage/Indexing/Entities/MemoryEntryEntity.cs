/*
 * Base for rows that occupy a run of storage blocks: it stores the start address and block count,
 * and derives the address after the run and the run's last block, neither of which is mapped to a
 * column.
 */
#nullable enable
using Exchange;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Entities
{
    internal abstract class MemoryEntryEntity : Entity, IMemoryQueryableModel
    {
        protected MemoryEntryEntity()
        {
        }

        protected MemoryEntryEntity(StorageEntry entry) : base(entry)
        {
            Address = entry.Address;
            BlocksCount = entry.BlocksCount;
        }

        protected MemoryEntryEntity(DatedMemoryEntryEntity entity) : base(entity)
        {
            Address = entity.Address;
            BlocksCount = entity.BlocksCount;
        }

        [Column("Address")]
        public uint Address { get; set; }

        [Column("BlocksCount")]
        public uint BlocksCount { get; set; }

        /// <summary>
        /// For Address 10 and BlocksCount 3, the run covers blocks 10 to 12, so NextEntryAddress is
        /// 13 and LastBlockAddress is 12.
        /// </summary>
        [NotMapped]
        public uint NextEntryAddress => Address + BlocksCount;

        [NotMapped]
        public uint LastBlockAddress => Address + BlocksCount - 1;
    }
}
