/*
 * Immutable description of an index table: its data source, format version, storage identifier and
 * block count. Only code in the same assembly can construct it, and the constructor requires a
 * non-empty data source and a non-null storage id. Equality compares all four values, with the
 * data source compared ordinally. The == and != operators route to the same static Equals.
 */
using System;
using WellaLio.Infrastructure.Storage.Core.Domain;

namespace WellaLio.StorageManagement.Migrations.Domain
{
    public sealed class IndexTableInfo : IEquatable<IndexTableInfo>
    {
        /// <summary>
        /// blocksCount is unsigned, so zero is its lowest value and is accepted.
        /// </summary>
        internal IndexTableInfo(string dataSource , IndexTableVersion version , StorageId storageId , uint blocksCount)
        {
            if (string.IsNullOrEmpty(dataSource))
            {
                throw new ArgumentException("Data source can not be empty." , nameof(dataSource));
            }

            DataSource = dataSource;
            Version = version;
            StorageId = storageId ?? throw new ArgumentNullException(nameof(storageId));
            BlocksCount = blocksCount;
        }

        public string DataSource { get; }

        public IndexTableVersion Version { get; }

        public StorageId StorageId { get; }

        public uint BlocksCount { get; }

        public override int GetHashCode()
        {
            var hashCode = unchecked((int)2166136261 * 16777619);

            hashCode = (((hashCode ^ DataSource?.GetHashCode()) * 16777619) ?? 0);
            hashCode = ((hashCode ^ StorageId?.GetHashCode()) * 16777619) ?? 0;

            // Version and BlocksCount are mixed last, and BlocksCount is XORed in without a final
            // multiply by the prime.
            return (((hashCode ^ Version.GetHashCode()) * 16777619) ^ BlocksCount.GetHashCode());
        }

        public override bool Equals(object obj) => Equals(obj as IndexTableInfo);

        public bool Equals(IndexTableInfo other) => Equals(this , other);

        public static bool Equals(IndexTableInfo first , IndexTableInfo second)
        {
            if (ReferenceEquals(first , second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            // All four fields must match, so a difference in BlocksCount alone makes two otherwise
            // identical tables unequal.
            return string.Equals(first.DataSource, second.DataSource, StringComparison.Ordinal) &&
                   StorageId.Equals(first.StorageId, second.StorageId) &&
                   IndexTableVersion.Equals(first.Version, second.Version) &&
                   first.BlocksCount == second.BlocksCount;
        }
        
        public static bool operator == (IndexTableInfo first , IndexTableInfo second) => Equals(first , second);

        public static bool operator != (IndexTableInfo first , IndexTableInfo second) => !Equals(first , second);
    }
}
