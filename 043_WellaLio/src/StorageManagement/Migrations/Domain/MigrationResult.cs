/*
 * Records the outcome of one index table migration as one of three states. Instances are made only
 * through factory methods, so an error is attached only to failures.
 */
using WellaLio.StorageManagement.Helpers;
using System;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    /// <summary>
    /// Výsledok migrácie tabuľky indexov.
    /// </summary>
    public sealed class MigrationResult
    {
        /// <summary>
        /// Private so callers must use UpToDate, Migrated or Failed, which keep State and Error
        /// consistent.
        /// </summary>
        private MigrationResult(IndexTableMigrationContext migration, MigrationResultStatus state, Exception error)
        {
            Migration = migration;
            State = state;
            Error = error;
        }

        /// <summary>
        /// Migrácia.
        /// </summary>
        public IndexTableMigrationContext Migration { get; }

        /// <summary>
        /// Stav výsledku migrácie.
        /// </summary>
        public MigrationResultStatus State { get; }

        /// <summary>
        /// Chyba.
        /// </summary>
        public Exception Error { get; }

        /// <summary>
        /// The table already matched its target; Error stays null.
        /// </summary>
        internal static MigrationResult UpToDate(IndexTableMigrationContext migration)
        {
            return new MigrationResult(migration, MigrationResultStatus.UpToDate, null);
        }

        /// <summary>
        /// The migration ran successfully; Error stays null here as well.
        /// </summary>
        internal static MigrationResult Migrated(IndexTableMigrationContext migration)
        {
            return new MigrationResult(migration, MigrationResultStatus.Migrated, null);
        }

        /// <summary>
        /// The exception is kept for the caller; BatchMigrationResult.GetCompletedResults leaves
        /// these results out.
        /// </summary>
        internal static MigrationResult Failed(IndexTableMigrationContext migration, Exception error)
        {
            return new MigrationResult(migration, MigrationResultStatus.Failed, error);
        }
    }
}
