/*
 * Reconciles incoming memory entries with stored backups: it loads the persisted backups for the
 * requested index groups through the database context, then passes both sets to EditModified with
 * an equivalence check.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CashRegister;
using ConflictResolution;
using Exchange;
using Messages;
using WellaLio.Storage.Indexing;
using WellaLio.Storage.Indexing.Domain;

namespace App.RegistrationSync
{
    internal sealed class BackupResolver : EntryResolverBase<DefaultMemoryEntry>
    {
        private readonly DatabaseContext _context;

        internal BackupResolver(DatabaseContext context) => _context = context;

        protected override async Task<OperationResult<DefaultMemoryEntry>> ResolveAsync(IReadOnlyCollection<DefaultMemoryEntry> items, ApplyOptions options, IReadOnlyCollection<EntryIndexGroup<DefaultMemoryEntry>> requests, CancellationToken cancellationToken)
        {
            // Only the default apply options are accepted; any other value throws before anything
            // is read from the database.
            if (options != ApplyOptions.Default)
                throw new ArgumentOutOfRangeException(Strings.ApplyOptionsNotSupported());

            // Backups are fetched by id through the context's FindBackupsByIdAsync, which is
            // handed to FindAllAsync as the loader for the request groups.
            var persisted = await QueryExtensions.FindAllAsync<DefaultMemoryEntry>(requests, new QueryExtensions.EntriesLoader<DefaultMemoryEntry>(_context.FindBackupsByIdAsync), cancellationToken).ConfigureAwait(false);

            return EditModified(items, persisted, (a, b) => DefaultMemoryEntry.AreEquivalent(a, b, true));
        }
    }
}
