using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Services.Internal;

using System;
using System.Data.Common;

namespace WellaLio.Storage.Indexing.Services
{
    /// <summary>
    /// Creates a new context over the given connection on every Create call, with the index table's
    /// own SQLite services (history table, database creator, query generator). The connection stays
    /// with whoever supplied it.
    /// </summary>
    internal sealed class DefaultDatabaseContextFactory : IDatabaseContextFactory, IInfrastructure<IServiceProvider>, IDisposable
    {
        private readonly DbContextOptions<DatabaseContext> options;
        private DatabaseContext serviceContext;

        public DefaultDatabaseContextFactory(DbConnection connection, ILoggerFactory loggerFactory)
        {
            if (connection is null)
                throw new ArgumentNullException(nameof(connection));

            options = new DbContextOptionsBuilder<DatabaseContext>()
                .UseSqlite(connection)
                .UseLoggerFactory(loggerFactory)
                .ConfigureWarnings(w => w.Ignore(Microsoft.EntityFrameworkCore.Diagnostics.RelationalEventId.PendingModelChangesWarning))
                .ReplaceService<IHistoryRepository, CustomSqliteHistoryRepository>()
                .ReplaceService<IRelationalDatabaseCreator, CustomSqliteDatabaseCreator>()
                .ReplaceService<IQuerySqlGeneratorFactory, CustomSqliteQuerySqlGeneratorFactory>()
                .Options;
        }

        /// <summary>
        /// Made lazily and kept only to expose its services. It is reused on later calls and
        /// recreated if accessed after Dispose.
        /// </summary>
        IServiceProvider IInfrastructure<IServiceProvider>.Instance => (serviceContext ??= Create()).GetService<IServiceProvider>();

        public DatabaseContext Create()
        {
            // The caller owns and disposes each context. All of them share the same options and
            // connection.
            return new DatabaseContext(options);
        }

        public void Dispose()
        {
            // Disposes only the service context. The connection is left open for its supplier.
            serviceContext?.Dispose();
            serviceContext = null;
        }
    }
}
