/*
 * Extension methods over an EF Core DatabaseFacade that prepare a SQLite database file that
 * already exists for migrations and run raw table queries on it. Initialize uses HasTables and
 * GetTableNames to inspect the file. If the tables are present but no migration history exists, it
 * adds the history table and records the first pending migration as applied, so that migration is
 * not run against the tables already there. The other methods refuse any provider other than
 * SQLite and build raw SQL on the connection that EF holds.
 */
using App.RegistrationSync;
using ConflictResolution;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.DependencyInjection;
using WellaLio;
using WellaLio.Storage.Indexing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.EntityFrameworkCore;

internal static class DatabaseFacadeExtensions
{
    /// <summary>
    /// Returns without changes when the database file does not exist or holds no user tables,
    /// leaving creation to the caller's later migration step.
    /// </summary>
    public static void Initialize(this DatabaseFacade self)
    {
        var relationalDatabaseCreator = self.GetInfrastructure().GetService<IRelationalDatabaseCreator>();
        var historyRepository = (CustomSqliteHistoryRepository)self.GetService<IHistoryRepository>();

        if (!relationalDatabaseCreator.Exists())
        {
            return;
        }

        // Passing false ignores SQLite's internal tables, such as sqlite_sequence, so a file that
        // only has those counts as empty.
        if (!self.HasTables(false))
        {
            return;
        }

        var existingTableNames = self.GetTableNames();

        if (!existingTableNames.Contains("__EFMigrationsHistory", StringComparer.Ordinal))
        {
            // Without a history table, all seven initial tables must exist; a partial set causes a
            // StorageException instead of an attempt to migrate.
            var isCorruptedDatabase = !new[] { "Backups", "Certificates", "Identities", "Requests", "Responses", "Registrations", "Unknowns" }
                .All(initialTableName => existingTableNames.Contains(initialTableName, StringComparer.Ordinal));

            if (isCorruptedDatabase)
            {
                throw new StorageException("Indexovacia tabuľka je poškodená - požadované tabuľky neboli nájdené. Vykonajte jej zálohu a následne odstránenie.");
            }

            historyRepository.CreateTableIfNotExists();
        }

        var hasMigrationsHistory = self.GetAppliedMigrations().ToArray().Length > 0;

        if (hasMigrationsHistory)
        {
            return;
        }

        // The first pending migration is written to the history table with the model snapshot's
        // product version, so EF treats it as already applied to the existing tables.
        var pendingMigrations = self.GetPendingMigrations().ToArray();

        if (pendingMigrations.Length > 0)
        {
            var latestMigration = pendingMigrations.First();
            var latestMigrationVersion = new DatabaseContextModelSnapshot().Model.GetProductVersion();
            var historyRow = new HistoryRow(latestMigration, latestMigrationVersion);

            historyRepository.Insert(historyRow);
        }
    }

    public static async Task DeleteAllAsync(this DatabaseFacade self, string tableName, CancellationToken cancellationToken)
    {
        if (!self.IsSqlite())
        {
            throw new InvalidOperationException($"SQLite database expected.");
        }

        // The table name is wrapped in brackets with each ] doubled, so "a]b" becomes [a]]b].
        await self.ExecuteSqlRawAsync($"DELETE FROM [{tableName?.Replace("]", "]]")}]", cancellationToken).ConfigureAwait(false);
    }

    public static bool HasTables(this DatabaseFacade self, bool includingSqliteTables = true)
    {
        if (!self.IsSqlite())
        {
            throw new InvalidOperationException($"SQLite database expected.");
        }

        // Counts sqlite_master rows of type table; the optional filter removes names starting with
        // sqlite_.
        var sql = "SELECT COUNT(*) FROM \"sqlite_master\" WHERE \"type\" = \"table\" AND \"rootpage\" IS NOT NULL";

        if (!includingSqliteTables)
        {
            sql += " AND \"name\" NOT LIKE 'sqlite_%'";
        }

        sql += ";";

        var connection = self.GetDbConnection();
        var command = new SqliteCommand(connection, sql);

        using (var dbCommand = command.GetDbCommand())
        {
            connection.Open();
            return (long)dbCommand.ExecuteScalar()! > 0;
        }
    }

    public static IEnumerable<string> GetTableNames(this DatabaseFacade self)
    {
        if (!self.IsSqlite())
        {
            throw new InvalidOperationException($"SQLite database expected.");
        }

        // Returns one name per table row in sqlite_master, read from column 0 in the order the
        // reader gives them.
        var sql = $"SELECT \"name\" FROM \"sqlite_master\" WHERE \"type\" = \"table\" AND \"rootpage\" IS NOT NULL;";

        var connection = self.GetDbConnection();
        var command = new SqliteCommand(connection, sql);
        var tableNames = new List<string>();

        using (var dbCommand = command.GetDbCommand())
        {
            connection.Open();

            var dataReader = dbCommand.ExecuteReader();

            while (dataReader.Read())
            {
                tableNames.Add(dataReader.GetString(0));
            }
        }

        return tableNames;
    }

    public static long GetTableRowsCount(this DatabaseFacade self, string tableName)
    {
        if (!self.IsSqlite())
        {
            throw new InvalidOperationException($"SQLite database expected.");
        }

        // Uses the same bracket quoting as DeleteAllAsync, and COUNT(*) comes back as a long.
        var sql = $"SELECT COUNT(*) FROM [{tableName?.Replace("]", "]]")}]";

        var connection = self.GetDbConnection();

        using (var dbCommand = new SqliteCommand(connection, sql)
            .GetDbCommand())
        {
            connection.Open();
            return (long)dbCommand.ExecuteScalar()!;
        }
    }
}
