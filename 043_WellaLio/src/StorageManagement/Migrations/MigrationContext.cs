/*
 * Holds the settings for one migration run. The source data source is set once at construction;
 * the storage identity, the target and both versions are settable properties filled in afterwards.
 */
using WellaLio.Core.Data;
using WellaLio.StorageManagement.Migrations.Domain;
using System;

namespace WellaLio.StorageManagement.Migrations
{
    public sealed class MigrationContext
    {
        public MigrationContext(string fromDataSource)
        {
            // Null and empty strings both throw, but a whitespace-only value passes.
            if (string.IsNullOrEmpty(fromDataSource))
                throw new ArgumentException($"Hodnota nemôže byť prázdna.", nameof(fromDataSource));

            FromDataSource = fromDataSource;
        }

        public string FromDataSource { get; }
        public IndexTableVersion? FromDataSourceVersion { get; set; }
        public StorageModel StorageModel { get; set; }
        public string StorageSerialNumber { get; set; }
        public string StorageSerialPortName { get; set; }
        public string ToDataSource { get; set; }
        public IndexTableVersion? ToDataSourceVersion { get; set; }
    }
}
