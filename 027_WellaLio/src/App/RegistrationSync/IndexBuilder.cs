/*
 * Opens a SQLite ticket database, brings its schema up to date with Entity Framework migrations
 * and hands back an EntryStore over the same connection. A builder is made either from a
 * connection string, where it creates and owns the connection, or from a caller's connection,
 * which it does not own. CreateStorage opens the connection, turning SQLite open errors into
 * StorageException. It then runs migrations in a short-lived context and passes the ownership flag
 * on to the returned store.
 */
using System;
using System.Linq;
using LicenseVerification;
using WellaLio;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Logging;

namespace App.RegistrationSync
{
    internal class IndexBuilder
    {
        private readonly ILoggerFactory loggerFactory;

        private readonly ILogger<IndexBuilder> logger;

        private readonly SqliteConnection sqliteConnection;

        private readonly bool disposeConnection;

        /// <summary>
        /// The chained constructor runs first and sets the flag to false; this body then sets it to
        /// true, because the connection was created here.
        /// </summary>
        public IndexBuilder(string connectionString, ILoggerFactory loggerFactory)
            : this(OpenSqliteConnection(connectionString), loggerFactory)
        {
            disposeConnection = true;
        }

        public IndexBuilder(SqliteConnection connection, ILoggerFactory loggerFactory)
        {
            sqliteConnection = connection;
            this.disposeConnection = false;

            this.loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
            logger = LoggerFactoryExtensions.CreateLogger<IndexBuilder>(loggerFactory);
        }

        private ILoggerFactory LoggerFactory => loggerFactory;

        private ILogger<IndexBuilder> Logger => logger;

        public SqliteConnection Connection => sqliteConnection;

        private bool DisposeConnection => disposeConnection;

        /// <summary>
        /// Only constructs the connection; opening happens later in the instance overload.
        /// </summary>
        private static SqliteConnection OpenSqliteConnection(string connectionString) => new(connectionString);

        private SqliteConnection OpenSqliteConnection()
        {
            try
            {
                Connection.Open();
            }
            catch (SqliteException x) when (x.SqliteExtendedErrorCode == SQLitePCL.raw.SQLITE_NOTADB)
            {
                throw new StorageException("Ticket database cannot be opened.", x);
            }
            catch (SqliteException x)
            {
                var message = $"Ticket database cannot be opened (error code {x.SqliteExtendedErrorCode}).";
                throw new StorageException(message, x);
            }
            return Connection;
        }

        private EntryStore OpenRepositorySession(SqliteConnection connection, bool disposeConnection)
        {
            using (var databaseInitialization = new DatabaseContextProvider(connection, LoggerFactory))
            using (var dbContext = databaseInitialization.CreateDbContext())
            {
                var migrator = dbContext.GetService<IMigrator>();
                dbContext.Database.Initialize();

                var migrationsApplied = dbContext.Database.GetAppliedMigrations();
                var migrationsAvailable = dbContext.Database.GetMigrations();

                Logger.LogDebug("Migrations; applied: {Applied}, available: {Available}", migrationsApplied.Count(), migrationsAvailable.Count());

                // A database with more applied migrations than this build knows about, for example
                // 5 applied against 4 available, is refused. With 3 applied and 5 available,
                // Migrate applies the remaining two.
                if (migrationsApplied.Count() > migrationsAvailable.Count())
                {
                    throw new StorageException("Ticket database cannot be downgraded. Ensure you're using the most recent version of the tool.");
                }
                migrator.Migrate();
            }

            return new EntryStore(connection, LoggerFactory, disposeConnection);
        }

        public EntryStore CreateStorage()
        {
            var connection = OpenSqliteConnection();
            try
            {
                return OpenRepositorySession(connection, DisposeConnection);
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }
    }
}
