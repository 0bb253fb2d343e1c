/*
 * Adds two direct SQL operations to EF Core's SQLite history repository, both run on the
 * connection from its dependencies. Initialize uses them to create __EFMigrationsHistory and to
 * mark a migration as applied without running it.
 */
using WellaLio.Storage.Indexing.Services.Internal;

namespace WellaLio.Storage.Indexing.Services.Internal;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Sqlite.Migrations.Internal;

internal sealed class CustomSqliteHistoryRepository : SqliteHistoryRepository {
    public CustomSqliteHistoryRepository(HistoryRepositoryDependencies dependencies) : base(dependencies) { }

    /// <summary>
    /// Creates the history table with MigrationId as primary key; IF NOT EXISTS makes a repeated
    /// call do nothing instead of failing.
    /// </summary>
    public void CreateTableIfNotExists() {
        string sql = @$"CREATE TABLE IF NOT EXISTS ""__EFMigrationsHistory"" (""MigrationId""	TEXT NOT NULL,""ProductVersion""	TEXT NOT NULL,CONSTRAINT ""PK___EFMigrationsHistory"" PRIMARY KEY(""MigrationId""))";

        var dbConnection = Dependencies.Connection.DbConnection;
        using var dbCommand = new DbCommandBuilder(dbConnection, sql).Build();

        dbConnection.Open();

        dbCommand.ExecuteNonQuery();
    }

    /// <summary>
    /// Inserts one history row with parameterized values; an affected-row count other than one
    /// raises DbUpdateException.
    /// </summary>
    public void Insert(HistoryRow row) {
        string sql = @"INSERT INTO ""__EFMigrationsHistory"" (MigrationId, ProductVersion) VALUES (@migrationId, @productVersion)";

        var dbConnection = Dependencies.Connection.DbConnection;
        using var dbCommand = new DbCommandBuilder(dbConnection, sql)
            .AddParameter("@tableName", "__EFMigrationsHistory")
            .AddParameter("@migrationId", row.MigrationId)
            .AddParameter("@productVersion", row.ProductVersion)
            .Build();

        dbConnection.Open();

        if (dbCommand.ExecuteNonQuery() != 1) {
            throw new DbUpdateException("Insert to '__EFMigrationsHistory' table failed.");
        }
    }
}
