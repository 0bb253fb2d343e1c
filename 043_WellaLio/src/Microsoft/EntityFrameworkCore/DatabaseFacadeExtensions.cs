/*
 * Extends EF Core's DatabaseFacade with raw SQL helpers for a SQLite index database, and with a
 * start-up routine that brings an existing database under migrations. Initialize uses HasTables
 * and GetTableNames to read sqlite_master. When the schema exists without history, it uses
 * CustomSqliteHistoryRepository to create and seed __EFMigrationsHistory. The table helpers open
 * the context's DbConnection themselves and throw InvalidOperationException for any provider other
 * than SQLite.
 */
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Internal;
using WellaLio.Storage.Indexing.Services.Internal;
using System.Data.Common;

namespace Microsoft.EntityFrameworkCore;

using System.Linq;
using Infrastructure;
using Migrations;
using Microsoft.Extensions.DependencyInjection;
using MigrationsDatabaseContextModelSnapshot = WellaLio.Storage.Indexing.Migrations.DatabaseContextModelSnapshot;
using Storage;
using WellaLio.Storage.Indexing.Services;
using System.Threading;
using WellaLio.Core.Exceptions;

internal static class DatabaseFacadeExtensions {
    /// <summary>
    /// Builds the raw SQL and its parameters through the relational command builder, then runs it
    /// on the context's connection with the command logger, returning the first column of the first
    /// row.
    /// </summary>
    internal static object ExecuteSqlRawScalar(this DatabaseFacade databaseFacade, string sql, params object[] parameters) {
        if (databaseFacade is null) {
            throw new ArgumentNullException(nameof(databaseFacade));
        }

        if (sql is null) {
            throw new ArgumentNullException(nameof(sql));
        }

        if (parameters is null) {
            throw new ArgumentNullException(nameof(parameters));
        }

        var relationalDatabaseFacadeDependencies = DatabaseFacadeExtensions.GetFacadeDependencies(databaseFacade);
        var concurrencyDetector = relationalDatabaseFacadeDependencies.ConcurrencyDetector;

        // The concurrency detector's critical section makes simultaneous use of the same context
        // from another thread fail instead of sharing the connection.
        using (concurrencyDetector.EnterCriticalSection()) {
            var compiled = relationalDatabaseFacadeDependencies.RawSqlCommandBuilder
                .Build(
                    sql,
                    parameters);

            return compiled
                .RelationalCommand
                .ExecuteScalar(
                    new RelationalCommandParameterObject(
                        relationalDatabaseFacadeDependencies.RelationalConnection,
                        compiled
                            .ParameterValues,
                        readerColumns: (IReadOnlyList<Microsoft.EntityFrameworkCore.Storage.ReaderColumn>?)null,
                        ((IDatabaseFacadeDependenciesAccessor)databaseFacade).Context,
                        relationalDatabaseFacadeDependencies.CommandLogger));
        }
    }

    /// <summary>
    /// Only relational providers supply IRelationalDatabaseFacadeDependencies, so any other
    /// provider gets EF Core's RelationalNotInUse error.
    /// </summary>
    private static IRelationalDatabaseFacadeDependencies GetFacadeDependencies(DatabaseFacade databaseFacade) {
        if (((IDatabaseFacadeDependenciesAccessor)databaseFacade).Dependencies is IRelationalDatabaseFacadeDependencies relationalDatabaseFacadeDependencies) {
            return relationalDatabaseFacadeDependencies;
        }

        throw new InvalidOperationException(RelationalStrings.RelationalNotInUse);
    }

    /// <summary>
    /// Records migration history for a database whose tables were created without it. Three cases
    /// return early and write nothing: no database file, no user tables, or a history that already
    /// has rows. Example: all seven tables exist and __EFMigrationsHistory does not, so the table
    /// is created, found empty, and the first pending migration is inserted.
    /// </summary>
    public static void Initialize(this DatabaseFacade self) {
        var relationalDatabaseCreator = self.GetInfrastructure().GetService<IRelationalDatabaseCreator>();
        // The cast assumes the context registered CustomSqliteHistoryRepository as its
        // IHistoryRepository; any other implementation throws InvalidCastException here.
        var customHistoryRepository = (CustomSqliteHistoryRepository)self.GetService<IHistoryRepository>();

        // Ak neexistuje súbor s indexovacou databázov, nerob nič
        if (!relationalDatabaseCreator.Exists()) {
            return;
        }

        // Ak neexistujú ani žiadne tabuľky (teda s najväčšou pravdepodonosťou ani tabuľka __EFMigrationsHistory), vykonalo sa self.Database.Migrate()
        if (!self.HasTables(includingSqliteTables: false)) {
            return;
        }

        // Names are compared ordinally, so a table whose name differs only in case counts as
        // missing.
        var existingTableNames = self.GetTableNames();

        // Keďže tabuľka __EFMigrationsHistory neexistuje, skontroluj či existujú všetky tabuľky databázového modelu
        // Ak áno, falošne napln tabuľku __EFMigrationsHistory prvým záznamom
        if (!existingTableNames.Contains(HistoryRepository.DefaultTableName, StringComparer.Ordinal)) {
            string[] initialTableNames = new[] { "Backups", "Certificates", "Identities", "Requests", "Responses", "Registrations", "Unknowns" };

            // If the history table is absent and any of these seven tables is missing, the
            // database is reported as damaged rather than patched.
            if (!initialTableNames.All(initialTableName => existingTableNames.Contains(initialTableName, StringComparer.Ordinal))) {
                throw new StorageException("Indexovacia tabuľka je poškodená - požadované tabuľky neboli nájdené. Vykonajte jej zálohu a následne odstránenie.");
            }

            customHistoryRepository.CreateTableIfNotExists();
        }

        var appliedMigrations = self.GetAppliedMigrations().ToArray();
        if (appliedMigrations.Length != 0) {
            return;
        }

        // Ak v tabuľke __EFMigrationsHistory neexistuje ani jeden záznam, falošne napln __EFMigrationsHistory prvým záznamom
        var pendingMigrations = self.GetPendingMigrations().ToArray();
        if (pendingMigrations.Length != 0) {
            // Only the first pending migration is marked applied, so later ones still run against
            // the existing schema. Its product version comes from the compiled model snapshot.
            string initializationMigration = pendingMigrations.First();
            string initializationMigrationProductVersion = new MigrationsDatabaseContextModelSnapshot().Model.GetProductVersion();

            HistoryRow historyRow = new(initializationMigration, initializationMigrationProductVersion);
            customHistoryRepository.Insert(historyRow);
        }
    }

    /// <summary>
    /// Closing brackets in the name are doubled to keep it one bracketed identifier, so a]b becomes
    /// [a]]b].
    /// </summary>
    public static async Task DeleteAllAsync(this DatabaseFacade self, string tableName, CancellationToken cancellationToken) {
        if (!self.IsSqlite()) {
            throw new InvalidOperationException("SQLite database expected.");
        }

        await self.ExecuteSqlRawAsync(@$"DELETE FROM [{tableName?.Replace("]", "]]")}]", cancellationToken).ConfigureAwait(false);
    }

    /// <summary>
    /// Counts tables listed in sqlite_master; with includingSqliteTables false, names matching
    /// sqlite_% are excluded, so SQLite's internal tables alone don't count. The cast to long
    /// relies on SQLite returning COUNT(*) as a 64-bit integer.
    /// </summary>
    public static bool HasTables(this DatabaseFacade self, bool includingSqliteTables = true) {
        if (!self.IsSqlite()) {
            throw new InvalidOperationException("SQLite database expected.");
        }

        string sql = @"SELECT COUNT(*) FROM ""sqlite_master"" WHERE ""type"" = 'table' AND ""rootpage"" IS NOT NULL";
        if (!includingSqliteTables) {
            sql += @" AND ""name"" NOT LIKE 'sqlite_%'";
        }

        sql += ";";

        var dbConnection = self.GetDbConnection();
        using var dbCommand = new DbCommandBuilder(dbConnection, sql).Build();

        dbConnection.Open();

        long count = (long)dbCommand.ExecuteScalar()!;
        return count > 0L;
    }

    /// <summary>
    /// Reads every table name, internal ones included, into a list that is complete before the
    /// method returns.
    /// </summary>
    public static IEnumerable<string> GetTableNames(this DatabaseFacade self) {
        if (!self.IsSqlite()) {
            throw new InvalidOperationException("SQLite database expected.");
        }

        string sql = @"SELECT ""name"" FROM ""sqlite_master"" WHERE ""type"" = 'table' AND ""rootpage"" IS NOT NULL;";

        var dbConnection = self.GetDbConnection();
        using var dbCommand = new DbCommandBuilder(dbConnection, sql).Build();

        dbConnection.Open();

        DbDataReader dbDataReader = dbCommand.ExecuteReader();

        List<string> result = new();
        while (dbDataReader.Read()) {
            result.Add(dbDataReader.GetString(0));
        }

        return result;
    }

    /// <summary>
    /// Double quotes in the name are doubled to keep it one quoted identifier, so a"b is queried as
    /// "a""b".
    /// </summary>
    public static long GetTableRowsCount(this DatabaseFacade self, string tableName) {
        if (!self.IsSqlite()) {
            throw new InvalidOperationException("SQLite database expected.");
        }

        string sql = $@"SELECT COUNT(*) FROM ""{tableName?.Replace("\"", "\"\"")}""";

        var dbConnection = self.GetDbConnection();
        using var dbCommand = new DbCommandBuilder(dbConnection, sql)
            .Build();

        dbConnection.Open();

        long count = (long)dbCommand.ExecuteScalar()!;
        return count;
    }
}
