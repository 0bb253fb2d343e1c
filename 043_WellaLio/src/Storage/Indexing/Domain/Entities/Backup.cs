/*
 * EF Core entity mapped to the Backups table that converts to and from BackupEntry field by field.
 */
using System;

using System.ComponentModel.DataAnnotations.Schema;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    [Table("Backups")]
    internal sealed class Backup : DatedMemoryEntryEntity
    {
        #region Constructors

        public Backup()
        {

        }

        /// <summary>
        /// Copies Id, Address, BlocksCount and Date; a null entry throws before any field is set.
        /// </summary>
        public Backup(BackupEntry entry)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            this.Id = entry.Id;
            this.Address = entry.Address;
            this.BlocksCount = entry.BlocksCount;
            this.Date = entry.Date;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Builds a new BackupEntry from the four stored fields, including Id, so a round trip
        /// keeps every field that BackupEntry.Equals compares.
        /// </summary>
        public BackupEntry ToBackupEntry()
        {
            return new BackupEntry
            {
                Id = this.Id,
                Address = this.Address,
                BlocksCount = this.BlocksCount,
                Date = this.Date,
            };
        }

        #endregion
    }
}
