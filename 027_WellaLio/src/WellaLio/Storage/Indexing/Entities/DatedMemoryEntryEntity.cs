/*
 * Adds a Date column, held as a long, to memory-entry rows; each constructor copies the date from
 * a dated entry or from another dated row after the base constructor has set address and block
 * count.
 */
#nullable enable
using Exchange;
using Storage;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using WellaLio.Storage.Indexing.Domain.Entities;

namespace WellaLio.Storage.Indexing.Entities
{
    internal abstract class DatedMemoryEntryEntity : MemoryEntryEntity, IDateQueryableModel
    {
        protected DatedMemoryEntryEntity()
        {
        }

        protected DatedMemoryEntryEntity(DatedEntry entry) : base(entry)
        {
            Date = entry.Date;
        }

        protected DatedMemoryEntryEntity(DatedMemoryEntryEntity entity) : base(entity)
        {
            Date = entity.Date;
        }

        [Column("Date")]
        public long Date { get; set; }
    }
}
