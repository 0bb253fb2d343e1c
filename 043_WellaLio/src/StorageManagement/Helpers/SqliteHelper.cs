/*
 * Turns a 32-byte key into an x'...' hex blob literal, and checks that a connection string opens a
 * database that can actually be read by running one query against it.
 */
using Microsoft.Data.Sqlite;
using System;
using System.Globalization;
using System.Linq;

namespace WellaLio.StorageManagement.Helpers
{
    internal static class SqliteHelper
    {
        public static string GetKey(byte[] key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if (key.Length != 32) // 256-bit
            {
                throw new ArgumentException("Key must be 32 bytes (256-bit)", nameof(key));
            }

            // Each byte becomes two uppercase hex digits, so the 32-byte key yields 64 characters
            // inside x'...'; the bytes 0x0A, 0xFF would appear as "0AFF".
            var hexStr = ToHexString(key);
            var encKey = "x'" + hexStr + "'";
            return encKey;
        }

        internal static string ToHexString(byte[] key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // "X2" with the invariant culture pads each byte to two uppercase digits, giving a
            // length of 2n; an empty array yields an empty string.
            var hexString = string.Join("", key.Select(x => x.ToString("X2", CultureInfo.InvariantCulture)));
            return hexString;
        }

        internal static void TestConnection(string connectionString)
        {
            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();

                using (var command = connection.CreateCommand())
                {
                    // Success means no exception; the query reads the schema table, so a file that
                    // cannot be read fails here rather than on later use.
                    command.CommandText = "SELECT count(*) FROM sqlite_master;";
                    command.ExecuteScalar();
                }
            }
        }
    }
}
