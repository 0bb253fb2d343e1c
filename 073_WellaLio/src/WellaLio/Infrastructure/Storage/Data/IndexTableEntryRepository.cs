/*
 * Stores index entries through the base repository, which is opened with a file path and a key. On
 * top of that it adds lookups ordered by address, a bulk update of the processed flag, and an
 * insert that skips addresses already present. Filters come from IndexTableEntryQuery, and their
 * expressions are applied as chained Where clauses before any ordering.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.Infrastructure.Storage.Data
{
    internal sealed class IndexTableEntryRepository : QueryableRepository<IndexTableEntry, IndexTableEntryQuery>
    {
        public IndexTableEntryRepository(string filePath, byte[] key)
            : base(filePath, key)
        { }

        /// <summary>
        /// Marks all entries of the specified origin uuid as processed.
        /// </summary>
        public async Task MarkAsProcessedByOriginUuidAsync(
            Guid originUuid,
            CancellationToken cancellationToken)
        {
            // Loads every matching entry, sets the flag in memory, and writes all of them back in
            // one UpdateManyAsync call. Nothing is saved before that call.
            var query = new IndexTableEntryQuery().WithOriginUuid(originUuid);
            var entries = await GetAllAsync(query, cancellationToken).ConfigureAwait(false);

            foreach (var entry in entries)
            {
                entry.IsProcessed = true;
            }

            await UpdateManyAsync(entries, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Returns last index item. May return null.
        /// </summary>
        public Task<IndexTableEntry> LastOrDefaultByAddressAsync(CancellationToken cancellationToken)
        {
            // The token is checked only before the work starts. It is not passed to ExecuteAsync,
            // so a query that has started runs to its end.
            cancellationToken.ThrowIfCancellationRequested();
            // The highest Address is the entry placed last in block order. An empty table yields
            // null.
            return ExecuteAsync(conn => conn.Table<IndexTableEntry>().OrderByDescending(m => m.Address).FirstOrDefaultAsync());
        }

        public Task<IndexTableEntry> LastOrDefaultByAddressAsync(IndexTableEntryQuery query, CancellationToken cancellationToken)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));
            cancellationToken.ThrowIfCancellationRequested();

            // Filters first, then sorts by Address descending and takes one row. The result is the
            // matching entry with the largest address, or null.
            return ExecuteAsync(conn =>
            {
                var q = conn.Table<IndexTableEntry>();
                foreach (var expression in query.Expressions)
                {
                    q = q.Where(expression);
                }

                q = q.OrderByDescending(i => i.Address).Take(1);
                return q.FirstOrDefaultAsync();
            });
        }

        public Task<IndexTableEntry> FirstOrDefaulByAddressAsync(IndexTableEntryQuery query, CancellationToken cancellationToken)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            cancellationToken.ThrowIfCancellationRequested();

            return ExecuteAsync(conn =>
            {
                var q = conn.Table<IndexTableEntry>();
                foreach (var expression in query.Expressions)
                {
                    q = q.Where(expression);
                }

                // Ascending order here gives the matching entry with the lowest address instead.
                q = q.OrderBy(i => i.Address).Take(1);
                return q.FirstOrDefaultAsync();
            });
        }

        /// <summary>
        /// Inserts index entry when no entries with a specific address exists. Otherwise returns false.
        /// </summary>
        /// <exception cref="ArgumentNullException">Entry is null.</exception>
        public async Task<bool> InsertIfUniqueByAddressAsync(IndexTableEntry entry, CancellationToken cancellationToken)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            bool inserted = false;

            // The existence check and the insert are two separate calls. The Address column also
            // carries a Unique constraint.
            var query = new IndexTableEntryQuery().WithAddress(entry.Address);
            if (!await ExistsAsync(query, cancellationToken).ConfigureAwait(false))
            {
                await InsertAsync(entry, cancellationToken).ConfigureAwait(false);
                inserted = true;
            }

            return inserted;
        }
    }
}
