/*
 * Converts an Entry into an UnknownEntry that carries over only its Address and BlocksCount, and
 * throws ArgumentNullException when the entry is null.
 */
using WellaLio.Storage.Indexing.Domain;
using System;

namespace WellaLio.StorageManagement.Migrations.Services.V1
{
    internal static class EntryExtensions
    {
        public static UnknownEntry ToUnknownEntry(this Entry entry)
        {
            if (entry is null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            UnknownEntry result = new()
            {
                Address = entry.Address,
                BlocksCount = entry.BlocksCount,
            };
            return result;
        }
    }
}
