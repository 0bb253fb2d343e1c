/*
 * Collects the version migration steps available for one index table and can combine the step
 * lists of two options objects for the same table. Steps are deduplicated on construction, so
 * merging overlapping lists never yields repeats.
 */
using WellaLio.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal sealed class IndexTableMigrationOptions
    {
        public IndexTableMigrationOptions(IndexTableInfo indexTableInfo)
            : this(indexTableInfo, Array.Empty<IndexTableVersionMigrationVector>())
        {
        }

        public IndexTableMigrationOptions(IndexTableInfo indexTableInfo, IEnumerable<IndexTableVersionMigrationVector> versions)
        {
            IndexTableInfo = indexTableInfo ?? throw new ArgumentNullException(nameof(indexTableInfo));

            if (versions == null)
            {
                throw new ArgumentNullException(nameof(versions));
            }

            // Distinct uses the vector type's equality and keeps the first-seen order.
            Versions = versions.Distinct().ToList().AsReadOnly();
        }

        public IndexTableInfo IndexTableInfo { get; }
        public IReadOnlyCollection<IndexTableVersionMigrationVector> Versions { get; }

        public bool IsUpdgradable()
        {
            // True when at least one step ends above the table's current version; an empty list
            // gives false.
            return Versions.Any(i => i.To > IndexTableInfo.Version);
        }

        public IndexTableVersion GetMaxMigrationVersion()
        {
            if (Versions.Count == 0)
            {
                throw new InvalidOperationException("Nebolo možné určiť maximálnu verziu migrácie pre tabuľku indexov '" + IndexTableInfo.DataSource + "'.");
            }

            // The highest target among the steps, e.g. A→B and B→C give C.
            return Versions.Max(v => v.To);
        }

        public bool TryMerge(IndexTableMigrationOptions options, out IndexTableMigrationOptions mergedOptions)
        {
            if (options == null)
            {
                throw new ArgumentNullException(nameof(options));
            }

            // Example: this holds A→B and the other holds B→C for the same table, so the merge
            // yields A→B and B→C; a shared step appears once. Different tables give false and
            // null.
            if (this.IndexTableInfo == options.IndexTableInfo)
            {
                if (options.Versions.Count == 0)
                {
                    // An empty list adds nothing, so this same instance is returned.
                    mergedOptions = this;
                }
                else
                {
                    var mergedVersions = Versions.Concat(options.Versions);
                    mergedOptions = new IndexTableMigrationOptions(IndexTableInfo, mergedVersions);
                }

                return true;
            }

            mergedOptions = null;
            return false;
        }
    }
}
