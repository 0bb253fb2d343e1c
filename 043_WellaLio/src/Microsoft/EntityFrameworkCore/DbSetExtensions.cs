/*
 * Extension helpers that reach the owning DatabaseContext from a DbSet and find or delete entities
 * by their integer Id. DeleteById works through the change tracker and removes nothing until
 * SaveChanges runs. DeleteByIdAsync sends a DELETE straight to the connection, taking the table
 * and key column names from the EF model.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;

using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Storage.Indexing;

namespace Microsoft.EntityFrameworkCore
{
    internal static class DbSetExtensions
    {
        /// <summary>
        /// The context comes from EF's internal service provider, and the cast throws
        /// InvalidCastException if the set belongs to another DbContext type.
        /// </summary>
        public static DatabaseContext GetDatabaseContext<TEntity>(this DbSet<TEntity> self)
            where TEntity : class
        {
            return (DatabaseContext)self.GetService<Microsoft.EntityFrameworkCore.Infrastructure.ICurrentDbContext>().Context;
        }

        /// <summary>
        /// Returns null when no row has the given id.
        /// </summary>
        public static async Task<TEntity> FindByIdAsync<TEntity>(this DbSet<TEntity> self, int id, CancellationToken cancellationToken)
            where TEntity : Entity
        {
            var result = await self
                .FirstOrDefaultAsync(i => i.Id == id, cancellationToken)
                .ConfigureAwait(false);

            return result;
        }

        public static void DeleteById<TEntity>(this DbSet<TEntity> self, int id)
            where TEntity : Entity, new()
        {
            // A tracked instance is reused because attaching a second instance with the same key
            // makes EF throw.
            var result = self.Local.FirstOrDefault(i => i.Id == id);

            if (result == null)
            {
                // Stub entity carrying only the key; Remove then marks it Deleted.
                var instance = new TEntity { Id = id };

                result = instance;

                self.Attach(result);
            }

            self.Remove(result);
        }

        public static async Task<int> DeleteByIdAsync(this DatabaseContext self, Type type, int id, CancellationToken cancellationToken)
        {
            var entityType = self.Model.FindEntityType(type);

            if (entityType == null)
            {
                throw new ArgumentException($"Unable to find entity type for {type}.");
            }

            var primaryKey = entityType.FindPrimaryKey();

            if (primaryKey == null)
            {
                throw new InvalidOperationException($"No primary key found for entity type {entityType}.");
            }

            var tableName = entityType.GetTableName();
            // Single() throws for composite keys, so only single-column keys work here.
            var columnName = primaryKey.Properties.Single().GetColumnName();

            var connection = self.Database.GetDbConnection();

            // The id is passed as a parameter, not spliced into the SQL text.
            var sql = $"DELETE FROM [{tableName}] WHERE {columnName} = @id;";

            var builder = new WellaLio.Storage.Indexing.Services.DbCommandBuilder(connection, sql)
                .AddParameter("@id", id);

            using var command = builder.Build();

            connection.Open();

            var result = await command
                .ExecuteNonQueryAsync(cancellationToken)
                .ConfigureAwait(false);

            // The number of affected rows, 0 when no row matched.
            return result;
        }
    }
}
