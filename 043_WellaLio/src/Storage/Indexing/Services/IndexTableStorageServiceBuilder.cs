/*
 * Opens an index SQLite connection, brings its schema up to date with EF Core migrations and hands
 * the connection to a new IndexTableStorageService. Build opens first, turning SQLite failures
 * into StorageException, then migrates through a short-lived database context. Which constructor
 * was used decides whether the resulting service disposes the connection, and any failure after
 * opening disposes it here.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Logging;
using WellaLio.Core.Exceptions;
using WellaLio.Storage.Indexing.Domain;
using System;
using System.Linq;

namespace WellaLio.Storage.Indexing.Services
{
    internal class IndexTableStorageServiceBuilder
    {
        /// <summary>
        /// The chained constructor sets DisposeConnection to false, and this body then overrides it
        /// to true because the connection was created here and passes to the service.
        /// </summary>
        public IndexTableStorageServiceBuilder(string connectionString, ILoggerFactory loggerFactory)
            : this(CreateConnection(connectionString), loggerFactory)
        {
            DisposeConnection = true;
        }

        /// <summary>
        /// A connection passed in stays owned by the caller when the build succeeds.
        /// </summary>
        public IndexTableStorageServiceBuilder(SqliteConnection connection, ILoggerFactory loggerFactory)
        {
            Connection = connection;
            DisposeConnection = false;
            LoggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
            Logger = loggerFactory.CreateLogger<IndexTableStorageServiceBuilder>();
        }

        private ILoggerFactory LoggerFactory { get; }
        private ILogger<IndexTableStorageServiceBuilder> Logger { get; }
        public SqliteConnection Connection { get; }
        private bool DisposeConnection { get; }

        private static SqliteConnection CreateConnection(string connectionString)
        {
            return new SqliteConnection(connectionString);
        }

        private SqliteConnection OpenConnection()
        {
            // The filtered catch must stay before the general one. Code 26 gets its own message
            // about a foreign, outdated or unknown file, and other codes carry their number in the
            // message.
            try
            {
                Connection.Open();
            }
            catch (SqliteException ex) when (ex.SqliteExtendedErrorCode == 26)
            {
                // https://sqlite.org/rescode.html with "(26) file is not a database"
                throw new StorageException("Pomocný indexovací súbor obsahuje údaje iného chráneného dátového úložiska, je v starom formáte a vyžaduje migráciu alebo má neznámy formát.", ex);
            }
            catch (SqliteException ex)
            {
                throw new StorageException($"Chyba pri pristupovaní k pomocnému indexovaciemu súboru ({ex.SqliteExtendedErrorCode}).", ex);
            }
            return Connection;
        }

        private IndexTableStorageService BuildIndexTableStorageService(SqliteConnection connection, bool disposeConnection)
        {
            using (var databaseContextFactory = new DefaultDatabaseContextFactory(connection, LoggerFactory))
            {
                using (var databaseContext = databaseContextFactory.Create())
                {
                    var migrator = databaseContext.GetService<IMigrator>();

                    databaseContext.Database.Initialize();
                    var appliedMigrations = databaseContext.Database.GetAppliedMigrations();
                    var allMigrations = databaseContext.Database.GetMigrations();
                    Logger.LogDebug("Počet aplikovaných/nájdených migrácií: {appliedMigrations}/{allMigrations}.", appliedMigrations.Count(), allMigrations.Count());

                    // Refuses files with more applied migrations than this build knows, which
                    // marks a newer format. Example: 5 applied and 4 known throws; 3 applied and 5
                    // known lets Migrate apply the remaining 2.
                    if (appliedMigrations.Count() > allMigrations.Count())
                    {
                        throw new StorageException("Indexovací súbor je v novom formáte, ktorý nie je v aktuálne používanej verzii podporovaný. Použite prosím novšiu verziu Portos garleLia.");
                    }

                    migrator.Migrate();
                }
            }
            return new IndexTableStorageService(connection, LoggerFactory, disposeConnection);
        }

        public IndexTableStorageService Build()
        {
            var connection = OpenConnection();
            try
            {
                return BuildIndexTableStorageService(connection, DisposeConnection);
            }
            catch
            {
                // Disposes even a caller-supplied connection, since no service was created to
                // receive it.
                connection.Dispose();
                throw;
            }
        }
    }
}
