/*
 * Index entry for a backup record. It fixes its memory entry type to Backup and adds a
 * field-by-field static equality check on top of the dated entry base.
 */
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class BackupEntry : DatedEntry
    {
        #region Properties

        public override MemoryEntryType MemoryEntryType => MemoryEntryType.Backup;

        #endregion

        #region Methods

        /// <summary>
        /// Two nulls or the same instance give true, and one null gives false. With skipIdCheck
        /// true, two entries that differ only in Id compare equal.
        /// </summary>
        public static bool Equals(BackupEntry first, BackupEntry second, bool skipIdCheck = false)
        {
            if (object.ReferenceEquals(first, second))
                return true;

            if (first == null || second == null)
                return false;

            return (skipIdCheck || first.Id == second.Id)
                && first.Address == second.Address
                && first.BlocksCount == second.BlocksCount
                && first.Date == second.Date;
        }

        #endregion
    }
}
