using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Exceptions;
using SQLite;

namespace WellaLio.Infrastructure.Storage.Data
{
    /// <summary>
    /// Represents model which will be stored inside SQLite database.
    /// </summary>
    internal interface IRepositoryModel<TKey>
    {
        /// <summary>
        /// The repository constrains this to int and filters on it in GetAsync.
        /// </summary>
        TKey Id { get; }
    }

    /// <summary>
    /// Represents SQLite database repository.
    /// </summary>
    internal abstract class Repository<TModel>
        where TModel : class, IRepositoryModel<int>, new()
    {
        #region Constructors

        public Repository(string filePath, byte[] key)
        {
            // An empty path is rejected the same way as null.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            // Dates are stored as ticks, and the key is passed through unchanged. A file written
            // with a different key or a different date setting will not read back the same way.
            connectionString = new SQLiteConnectionString(filePath, storeDateTimeAsTicks: true, key: key);
        }

        #endregion

        #region Data

        private readonly SQLiteConnectionString connectionString;

        #endregion

        #region Public methods

        /// <summary>
        /// Gets all records from underlying database file.
        /// </summary>
        public async Task<IReadOnlyCollection<TModel>> GetAllAsync(CancellationToken cancellationToken)
        {
            /*
                SELECT
                    TModel.*
                FROM
                    TModel
            */

            cancellationToken.ThrowIfCancellationRequested();

            // Cancellation is checked only before the query starts, and the token is not passed
            // into the query itself.
            return await ExecuteAsync(conn => conn.Table<TModel>().ToListAsync())
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Gets specific record from underlying database file.
        /// </summary>
        public Task<TModel> GetAsync(int id, CancellationToken cancellationToken)
        {
            /*
                SELECT
                    TModel.*
                FROM
                    TModel
                WHERE
                    Id = @id
            */

            cancellationToken.ThrowIfCancellationRequested();

            // Returns null when no row has this id.
            return ExecuteAsync(conn => conn.Table<TModel>().Where(m => m.Id == id).FirstOrDefaultAsync());
        }

        /// <summary>
        /// Inserts single record into underlying database file.
        /// </summary>
        public Task InsertAsync(TModel value, CancellationToken cancellationToken)
        {
            if (value is null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            /*
                INSERT INTO TModel (
                    ...
                ) VALUES (
                    ...
                )
            */

            cancellationToken.ThrowIfCancellationRequested();

            return ExecuteAsync(conn => conn.InsertAsync(value));
        }

        /// <summary>
        /// Inserts multiple records into underlying database file.
        /// </summary>
        public Task InsertManyAsync(IEnumerable<TModel> values, CancellationToken cancellationToken)
        {
            if (values is null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            /*
                INSERT INTO TModel (
                    ...
                ) VALUES (
                    ...
                )
            */

            cancellationToken.ThrowIfCancellationRequested();

            // An empty sequence is accepted and reaches the library as it is.
            return ExecuteAsync(conn => conn.InsertAllAsync(values));
        }

        /// <summary>
        /// Updates single record in underlying database file.
        /// </summary>
        public Task UpdateAsync(TModel value, CancellationToken cancellationToken)
        {
            if (value is null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            /*
                UPDATE
                    TModel
                SET
                    col1 = @col1,
                    col2 = @col2,
                    ...
                WHERE
                    Id = @id
            */

            cancellationToken.ThrowIfCancellationRequested();

            return ExecuteAsync(conn => conn.UpdateAsync(value));
        }

        /// <summary>
        /// Updates multiple records in underlying database file.
        /// </summary>
        public Task UpdateManyAsync(IEnumerable<TModel> values, CancellationToken cancellationToken)
        {
            if (values is null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            /*
                UPDATE
                    TModel
                SET
                    col1 = @col1,
                    col2 = @col2,
                    ...
                WHERE
                    Id = @id
            */

            cancellationToken.ThrowIfCancellationRequested();

            return ExecuteAsync(conn => conn.UpdateAllAsync(values));
        }

        /// <summary>
        /// Deletes all records from underlying database file.
        /// </summary>
        public Task DeleteAllAsync()
        {
            /*
                DELETE
                FROM
                    TModel
            */

            return ExecuteAsync(conn => conn.DeleteAllAsync<TModel>());
        }

        /// <summary>
        /// Drops underlying database table.
        /// </summary>
        public Task DropAsync()
        {
            /*
                DROP TABLE
                    TModel
            */

            return ExecuteAsync(conn => conn.DropTableAsync<TModel>());
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Runs a single operation on a fresh connection. Opening failures are wrapped in
        /// StorageException, while exceptions thrown by the delegate itself pass through unchanged.
        /// </summary>
        protected async Task<TResult> ExecuteAsync<TResult>(Func<SQLiteAsyncConnection, Task<TResult>> @delegate)
        {
            if (@delegate is null)
            {
                throw new ArgumentNullException(nameof(@delegate));
            }

            SQLiteAsyncConnection conn;

            try
            {
                // Every call opens its own connection and closes it in the finally block, so no
                // handle is kept between operations and each call pays the full open cost.
                conn = new SQLiteAsyncConnection(connectionString);
            }
            catch (SQLiteException ex) when (ex.Message == "file is not a database")
            {
                throw new StorageException("Pomocný indexovací súbor obsahuje údaje iného chráneného dátového úložiska alebo má neznámy formát.", ex);
            }
            catch (SQLiteException ex)
            {
                throw new StorageException($"Chyba pri pristupovaní k pomocnému indexovaciemu súboru ({ex.Result}).", ex);
            }

            try
            {
                // The table is created on every call before the delegate runs. This lets a first
                // read on a new or dropped file return an empty result instead of failing on a
                // missing table.
                await conn.CreateTableAsync<TModel>(CreateFlags.None).ConfigureAwait(false);

                return await @delegate(conn).ConfigureAwait(false);
            }
            finally
            {
                // The close is awaited even when the delegate throws, so the file is released
                // before the exception reaches the caller.
                await conn.CloseAsync().ConfigureAwait(false);
            }
        }

        #endregion
    }
}
