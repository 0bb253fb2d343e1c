/*
 * Builds an SQLite connection string from a data source and an optional storage device identity,
 * with chainable setters filling two mutable fields before BuildConnectionString is called. When a
 * device identity is present, a password is derived from it by hashing and put into the connection
 * string; otherwise the password stays null.
 */
using System.Text;
using CollectionExtensions;
using JetBrains.Annotations;
using Microsoft.Data.Sqlite;
using Utilities;

namespace App.RegistrationSync
{
    internal sealed class IndexOptions
    {
        private string dataSource;

        [CanBeNull]
        private FileNameContext storageId;

        public IndexOptions()
        { }

        public string DataSource
        {
            get => this.dataSource;
            set => this.dataSource = value;
        }

        [CanBeNull]
        public FileNameContext StorageId
        {
            get => this.storageId;
            set => this.storageId = value;
        }

        /// <summary>
        /// Sets the value on this same instance and returns it, so calls can be chained; no copy is
        /// made.
        /// </summary>
        public IndexOptions WithDataSource(string dataSource)
        {
            this.DataSource = dataSource;
            return this;
        }

        public IndexOptions WithStorageId(FileNameContext storageId)
        {
            this.StorageId = storageId;
            return this;
        }

        public string BuildConnectionString()
        {
            // A null StorageId leaves the password null, so only the data source is configured.
            var salt = this.StorageId != null ? GetSalt(this.StorageId) : null;

            var stringBuilder = new SqliteConnectionStringBuilder
            {
                DataSource = this.DataSource,
                Password = salt
            };

            return stringBuilder.ConnectionString;
        }

        /// <summary>
        /// The password is the SHA-256 hex of the memory model name, the serial number and "garleLia"
        /// joined together. The same storage device therefore always yields the same password.
        /// </summary>
        private static string GetSalt(FileNameContext storageId)
        {
            // The parts are joined with no separator, so name "AB" with serial "1" and name "A"
            // with serial "B1" give the same input and the same password.
            var saltRaw = $"{storageId.MemoryModel.Name}{storageId.SerialNumber}{nameof(WellaLio)}";
            var salt = Hashing.Sha256HexFromString(saltRaw, Encoding.UTF8);

            return salt;
        }
    }
}
