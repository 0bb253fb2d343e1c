/*
 * Holds a set of version migration steps that is not tied to any table, with helpers to build a
 * set and to union several sets.
 */
using WellaLio.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal sealed class MigrationOptions
    {
        public MigrationOptions(IEnumerable<IndexTableVersionMigrationVector> versions)
        {
            if (versions == null)
            {
                throw new ArgumentNullException(nameof(versions));
            }

            // The hash set drops duplicate steps, so merging overlapping options keeps each step
            // once.
            Versions = new HashSet<IndexTableVersionMigrationVector>(versions);
        }

        public ISet<IndexTableVersionMigrationVector> Versions { get; }

        internal IndexTableVersion GetMaxMigrationVersion()
        {
            if (Versions.Count == 0)
            {
                throw new InvalidOperationException("Nebolo možné určiť maximálnu verziu migrácie.");
            }

            // Steps A→B and B→C give C; an empty set throws above.
            return Versions.Max(v => v.To);
        }

        internal static MigrationOptions Create(params IndexTableVersionMigrationVector[] versions)
        {
            return new MigrationOptions(versions);
        }

        internal static MigrationOptions Merge(params MigrationOptions[] options)
        {
            // Copies the array and forwards to the enumerable overload, which flattens every
            // option's steps into one new set.
            return Merge((IEnumerable<MigrationOptions>)options?.ToArray());
        }

        internal static MigrationOptions Merge(IEnumerable<MigrationOptions> options)
        {
            return new MigrationOptions(options.SelectMany(i => i.Versions));
        }
    }
}
