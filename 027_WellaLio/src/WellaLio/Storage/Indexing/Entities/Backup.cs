/*
 * Maps a DefaultMemoryEntry to a dated storage-index row and back: the constructor fills the row
 * through the base classes, and ToBackupEntry copies the id, address, block count and date into a
 * new entry.
 */
#nullable enable
using Storage;
using CashRegister;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WellaLio.Storage.Indexing.Entities
{
    internal sealed class Backup : DatedMemoryEntryEntity
    {
        public Backup()
        {
        }

        public Backup(DefaultMemoryEntry entry) : base(entry)
        {
        }

        public DefaultMemoryEntry ToBackupEntry()
        {
            return new DefaultMemoryEntry()
            {
                Id = Id,
                Address = Address,
                BlocksCount = BlocksCount,
                Date = Date
            };
        }
    }
}
