/*
 * Pairs a source and a target IndexTableVersion to describe one migration step. Nothing checks the
 * two versions against each other, so equal or descending pairs can be created. Equality requires
 * both ends to match, which makes the order of From and To significant.
 */
using System;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    internal struct IndexTableVersionMigrationVector : IEquatable<IndexTableVersionMigrationVector>
    {
        private readonly IndexTableVersion from;
        private readonly IndexTableVersion to;

        public IndexTableVersionMigrationVector(IndexTableVersion from , IndexTableVersion to)
        {
            this.from = from;
            this.to = to;
        }

        public IndexTableVersion From => from;

        public IndexTableVersion To => to;

        public override int GetHashCode()
        {
            // Uses FNV-style mixing: From is XORed in and multiplied by the prime, then To is
            // XORed in last without a multiply. Swapping From and To therefore generally changes
            // the hash.
            var hashCode = unchecked((int) 2166136261 * 16777619);

            hashCode = ((hashCode ^ From.GetHashCode()) * 16777619);

            return (hashCode ^ To.GetHashCode());
        }

        public override bool Equals(object obj) => obj is IndexTableVersionMigrationVector other && Equals(other);

        public bool Equals(IndexTableVersionMigrationVector other) => Equals(this , other);

        public static bool Equals(IndexTableVersionMigrationVector first , IndexTableVersionMigrationVector second) =>
            (first.From == second.From) && (first.To == second.To);

        public static bool operator == (IndexTableVersionMigrationVector first , IndexTableVersionMigrationVector second) =>
            Equals(first , second);
        
        public static bool operator != (IndexTableVersionMigrationVector first , IndexTableVersionMigrationVector second) =>
            !Equals(first , second);
    }
}
