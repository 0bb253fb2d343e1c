/*
 * Describes one migration of a single storage's index table from a source table to a target table.
 * It answers whether the version changes and whether both tables share one data source. The
 * constructor rejects nulls and mismatched storage identifiers, so every instance refers to
 * exactly one storage.
 */
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Domain;
using System;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    public sealed class IndexTableMigrationContext
    {
        public IndexTableMigrationContext(IndexTableInfo fromIndexTable, IndexTableInfo toIndexTable)
        {
            FromIndexTable = fromIndexTable ?? throw new ArgumentNullException(nameof(fromIndexTable));
            ToIndexTable = toIndexTable ?? throw new ArgumentNullException(nameof(toIndexTable));

            if (fromIndexTable.StorageId != toIndexTable.StorageId)
            {
                throw new ArgumentException("Unable to migrate between two different storages.", nameof(toIndexTable));
            }

            StorageId = fromIndexTable.StorageId;
            // Ordinal comparison is case-sensitive, so "Data/a.db" and "data/a.db" count as
            // different locations and the migration is not in place.
            IsInPlaceMigration = string.Equals(fromIndexTable.DataSource, toIndexTable.DataSource, StringComparison.Ordinal);
        }

        public IndexTableInfo FromIndexTable { get; }
        public IndexTableInfo ToIndexTable { get; }
        public StorageId StorageId { get; }
        internal bool IsInPlaceMigration { get; }

        internal bool IsUpgrade()
        {
            // Any version difference counts, in either direction; equal versions make this false
            // and IsUpdate true.
            return FromIndexTable.Version != ToIndexTable.Version;
        }

        internal bool IsUpdate()
        {
            return FromIndexTable.Version == ToIndexTable.Version;
        }

        internal bool IsInPlaceUpgrade()
        {
            return IsInPlaceMigration && IsUpgrade();
        }

        internal bool IsInPlaceUpdate()
        {
            return IsInPlaceMigration && !IsUpgrade();
        }

        /// <summary>
        /// True only for this exact pair; for example, (A, B) matches a migration from A to B but
        /// not one from A to C.
        /// </summary>
        internal bool IsUpgrade(IndexTableVersion fromVersion, IndexTableVersion toVersion)
        {
            return FromIndexTable.Version == fromVersion && ToIndexTable.Version == toVersion;
        }

        internal IndexTableVersionMigrationVector GetMigrationVersionVector()
        {
            return new IndexTableVersionMigrationVector(FromIndexTable.Version, ToIndexTable.Version);
        }
    }
}
