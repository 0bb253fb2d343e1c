/*
 * Produces a SQLite connection string for an index file, with its data source and a password
 * derived from the storage ID. Both values are set through chainable setters or properties before
 * Build, which fails when no storage ID is set.
 */
using Microsoft.Data.Sqlite;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Core.Helpers;
using System;
using System.Text;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class IndexTableStorageConnectionStringBuilder
    {
        public IndexTableStorageConnectionStringBuilder()
        {
        }

        public string DataSource { get; set; }
        public StorageId StorageId { get; set; }

        public IndexTableStorageConnectionStringBuilder SetDataSource(string dataSource)
        {
            DataSource = dataSource;
            return this;
        }

        public IndexTableStorageConnectionStringBuilder SetStorageId(StorageId storageId)
        {
            StorageId = storageId;
            return this;
        }

        public string Build()
        {
            var storageId = StorageId;
            if (storageId is null)
            {
                throw new InvalidOperationException("Storage ID is not provided.");
            }

            var dbPassword = CreatePassword(storageId);

            var connectionStringBuilder = new SqliteConnectionStringBuilder
            {
                DataSource = DataSource,
                Password = dbPassword,
            };
            return connectionStringBuilder.ConnectionString;
        }

        /// <summary>
        /// The password is the SHA-256 hash string of the memory model name, the serial number and
        /// a fixed suffix, so the same storage always yields the same password and storages
        /// differing in those values get different ones.
        /// </summary>
        private static string CreatePassword(StorageId storageId)
        {
            return CryptoHelper.ComputeSHA256HashString($"{storageId.MemoryModel.Name}{storageId.SerialNumber}PASSWORD_SALT_PLACEHOLDER", Encoding.UTF8);
        }
    }
}
