/*
 * Combines several index-table migrators into one that is also a read-only list of them, asking
 * them in registration order. Lookups that want a single answer (default file name, table info,
 * the migrator to run) take the first migrator that applies. Candidate file infos and migration
 * options are gathered from all of them and merged. Most queries log and skip a migrator that
 * throws, so one failing migrator does not stop the others; GetMigrationOptions and the migrator
 * search in MigrateAsync let exceptions through. The migrator list is copied once in the
 * constructor and never changes afterwards.
 */
using Microsoft.Extensions.Logging;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.StorageManagement.Migrations.Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

namespace WellaLio.StorageManagement.Migrations.Services
{
    internal sealed class AggregateIndexTableMigrator : IIndexTableMigrator, IReadOnlyList<IIndexTableMigrator>
    {
        /// <summary>
        /// Snapshot of the migrators in the order given; that order decides which migrator wins
        /// every first-match lookup.
        /// </summary>
        private readonly IReadOnlyList<IIndexTableMigrator> migrators;
        private readonly ILogger<AggregateIndexTableMigrator> logger;

        public AggregateIndexTableMigrator(IList<IIndexTableMigrator> migrators, ILogger<AggregateIndexTableMigrator> logger)
        {
            // Copying means later changes to the caller's list do not reach this instance, and the
            // List constructor throws ArgumentNullException for a null list.
            this.migrators = new List<IIndexTableMigrator>(migrators).AsReadOnly();
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public IIndexTableMigrator this[int index] => migrators[index];

        public int Count => migrators.Count;

        public IReadOnlyCollection<IndexTableFileNameCandidateInfo> GetIndexTableFileCandidateInfo(string filePath)
        {
            // A set drops duplicate infos reported by more than one migrator, as judged by the
            // info type's own equality.
            var infos = new HashSet<IndexTableFileNameCandidateInfo>();

            for (int i = 0; i < migrators.Count; i++)
            {
                var migrator = migrators[i];

                // A migrator that throws only loses the rest of its own contribution; infos
                // already collected, including ones it added before failing, are kept.
                try
                {
                    foreach (var info in migrator.GetIndexTableFileCandidateInfo(filePath))
                    {
                        infos.Add(info);
                    }
                }
                catch (Exception ex)
                {
#pragma warning disable CA1848 // Use the LoggerMessage delegates
                    logger.LogWarning(ex, "Getting index table file name info failed.");
#pragma warning restore CA1848 // Use the LoggerMessage delegates
                }
            }

            // Non-candidate infos are dropped only after all migrators have been asked; the set
            // carries no order, so the returned list's order is not tied to migrator order.
            infos = new HashSet<IndexTableFileNameCandidateInfo>(infos.Where(i => i.IsCandidate));

            return new List<IndexTableFileNameCandidateInfo>(infos).AsReadOnly();
        }

        public string GetIndexTableDefaultFileName(StorageId storageId, IndexTableVersion version)
        {
            if (storageId is null)
            {
                throw new ArgumentNullException(nameof(storageId));
            }

            for (int i = 0; i < migrators.Count; i++)
            {
                var migrator = migrators[i];

                try
                {
                    // A migrator applies when any version vector in its options starts from the
                    // requested version. For example, with one migrator listing 1→2 and a later
                    // one listing 2→3, version 2 goes to the later one.
                    var applicable = migrator.GetMigrationOptions().Versions
                        .FirstOrDefault(v => v.From == version) != default;

                    if (applicable)
                    {
                        return migrator.GetIndexTableDefaultFileName(storageId, version);
                    }
                }
                catch (Exception ex)
                {
#pragma warning disable CA1848 // Use the LoggerMessage delegates
                    // An exception from either the options lookup or the name lookup moves the
                    // search on to the next migrator.
                    logger.LogWarning(ex, "Getting index table default file names failed.");
#pragma warning restore CA1848 // Use the LoggerMessage delegates
                }
            }

            // Reached when no migrator applies or every applicable one threw; the message names
            // the version and the storage's memory model.
            throw new InvalidOperationException($"Nebolo možné získať predvolený názov tabuľky indexov vo verzií '{version}' pre úložisko '{storageId.MemoryModel}'.");
        }

        public MigrationOptions GetMigrationOptions()
        {
            // No exception handling here: a migrator that throws fails the whole call.
            return MigrationOptions.Merge(migrators.Select(migrator => migrator.GetMigrationOptions()));
        }

        public IndexTableMigrationOptions GetIndexTableMigrationOptions(IndexTableInfo indexTableInfo)
        {
            if (indexTableInfo is null)
            {
                throw new ArgumentNullException(nameof(indexTableInfo));
            }

            // Starts from an empty set of version vectors for this table, so with no migrators, or
            // none that merge, an empty result is returned rather than null.
            var agregatedOptions = new IndexTableMigrationOptions(indexTableInfo, Array.Empty<IndexTableVersionMigrationVector>());

            for (int i = 0; i < migrators.Count; i++)
            {
                var migrator = migrators[i];

                try
                {
                    var options = migrator.GetIndexTableMigrationOptions(indexTableInfo);

                    // A failed merge leaves the aggregate as it was before this migrator, so this
                    // migrator's vectors are left out while later migrators still merge in.
                    if (agregatedOptions.TryMerge(options, out var mergedOptions))
                    {
                        agregatedOptions = mergedOptions;
                    }
                    else
                    {
#pragma warning disable CA1848 // Use the LoggerMessage delegates
                        logger.LogWarning("Marge of migration options failed.");
#pragma warning restore CA1848 // Use the LoggerMessage delegates
                    }
                }
                catch (Exception ex)
                {
#pragma warning disable CA1848 // Use the LoggerMessage delegates
                    logger.LogWarning(ex, "Getting index table migration options for {indexTablePath} failed.", indexTableInfo.DataSource);
#pragma warning restore CA1848 // Use the LoggerMessage delegates
                }
            }

            return agregatedOptions;
        }

        public async Task<IndexTableInfoResult> GetIndexTableInfoAsync(IndexTableInfoContext context, CancellationToken cancellationToken)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            for (int i = 0; i < migrators.Count; i++)
            {
                var migrator = migrators[i];

                IndexTableInfoResult result;

                try
                {
                    result = await migrator.GetIndexTableInfoAsync(context, cancellationToken).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
#pragma warning disable CA1848 // Use the LoggerMessage delegates
                    // Failures here are logged only at information level, and the next migrator is
                    // tried.
                    logger.LogInformation(ex, "Getting index table info for {indexTablePath} failed.", context.DataSource);
#pragma warning restore CA1848 // Use the LoggerMessage delegates
                    continue;
                }

                // The first set result wins; an unset result counts like a failure and the search
                // goes on, ending with a failed result when no migrator answers.
                if (result.IsSet)
                {
                    return result;
                }
            }

            return IndexTableInfoResult.Failed();
        }

        public async Task<IndexTableInfo> MigrateAsync(IndexTableMigrationContext context, CancellationToken cancellationToken)
        {
            var migrator = FindApplicableMigrator(context);

            if (migrator is null)
            {
                // Thrown when no migrator lists the requested from-to vector for the source table.
                throw new InvalidOperationException("Nenašiel sa žiaden aplikovateľný migrátor.");
            }

            return await migrator.MigrateAsync(context, cancellationToken).ConfigureAwait(false);
        }

        private IIndexTableMigrator? FindApplicableMigrator(IndexTableMigrationContext migrationContext)
        {
            // The vector describing this request is compared with each migrator's own vectors for
            // the source table.
            var currentMigrationVector = migrationContext.GetMigrationVersionVector();

            foreach (var migrator in migrators)
            {
                // Unlike the other queries, an exception from a migrator here is not caught and
                // ends the search.
                var migrationVectors = migrator.GetIndexTableMigrationOptions(migrationContext.FromIndexTable).Versions;

                // Contains relies on the vector type's equality; the first matching migrator in
                // list order is chosen even if later ones match too.
                if (migrationVectors.Contains(currentMigrationVector))
                {
                    return migrator;
                }
            }

            return null;
        }

        /// <summary>
        /// Enumeration and the indexer expose the snapshot, so callers can inspect the migrators
        /// but not change them.
        /// </summary>
        public IEnumerator<IIndexTableMigrator> GetEnumerator() => migrators.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => migrators.GetEnumerator();
    }
}
