using Microsoft.Data.Sqlite;
using WellaLio.Core.Helpers;
using WellaLio.StorageManagement.Helpers;
using System;
using System.Text;

namespace WellaLio.StorageManagement.Migrations.Services.V1
{
    internal sealed class IndexTableEntrySqliteConnectionBuilder
    {
        /// <summary>
        /// Password validation is on by default, and the file is created if it does not exist.
        /// </summary>
        public IndexTableEntrySqliteConnectionBuilder()
        {
            this.ValidatePassword = true;
            this.Mode = SqliteOpenMode.ReadWriteCreate;
        }

        public string DataSource { get; set; }

        public string SerialNumber { get; set; }

        public bool ValidatePassword { get; set; }

        public SqliteOpenMode Mode { get; set; }

        public IndexTableEntrySqliteConnectionBuilder SetDataSource(string dataSource)
        {
            this.DataSource = dataSource;

            return this;
        }

        public IndexTableEntrySqliteConnectionBuilder SetSerialNumber(string serialNumber)
        {
            this.SerialNumber = serialNumber;

            return this;
        }

        public IndexTableEntrySqliteConnectionBuilder SetValidatePassword(bool validate)
        {
            this.ValidatePassword = validate;

            return this;
        }

        public IndexTableEntrySqliteConnectionBuilder SetMode(SqliteOpenMode openMode)
        {
            this.Mode = openMode;

            return this;
        }

        /// <summary>
        /// Throws `InvalidOperationException` for a null or empty serial number before any file is
        /// touched. Returns an open connection that the caller owns and must dispose.
        /// </summary>
        public SqliteConnection Build()
        {
            string serialNumber = this.SerialNumber;
            if (string.IsNullOrEmpty(serialNumber))
                throw new InvalidOperationException("Serial number is not provided.");

            byte[] password = CreatePassword(serialNumber);

            var builder = new SqliteConnectionStringBuilder();
            builder.Mode = Mode;
            builder.DataSource = this.DataSource;

            var key = SqliteHelper.GetKey(password);            

            var connection = new SqliteConnection(builder.ConnectionString);
            connection.Open();

            string quotedKey;
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT quote($key);";
                command.Parameters.AddWithValue("$key", key);
                quotedKey = (string)command.ExecuteScalar();
            }

            using (var command = connection.CreateCommand())
            {
                command.CommandText = $"PRAGMA key = {quotedKey};";
                command.ExecuteNonQuery();
            }

            using (var command = connection.CreateCommand())
            {
                command.CommandText = "PRAGMA cipher_migrate;";
                command.ExecuteScalar();
            }
            
            // Keying alone does not read the file. Counting `sqlite_master` forces a read, so a
            // wrong key surfaces here rather than at the caller's first query.
            if (ValidatePassword)
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT count(*) FROM sqlite_master;";
                    command.ExecuteScalar();
                }
            }

            return connection;
        }

        /// <summary>
        /// Takes the UTF-8 bytes and applies SHA-256, so the result is always 32 bytes and the same
        /// serial number always yields the same password.
        /// </summary>
        internal static byte[] CreatePassword(string serialNumber)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(serialNumber);

            byte[] password = CryptoHelper.ComputeSHA256Hash(buffer);

            return password;
        }
    }
}
