/*
 * Maps between the entity stored in the Unknowns table and UnknownEntry. The constructor and
 * ToUnknownEntry copy Id, Address and BlocksCount both ways.
 */
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace WellaLio.Storage.Indexing.Domain.Entities
{
    [Table("Unknowns")]
    internal sealed class Unknown : MemoryEntryEntity
    {
        public Unknown() { }

        public Unknown(UnknownEntry entry)
        {
            if (entry is null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            Id = entry.Id;
            Address = entry.Address;
            BlocksCount = entry.BlocksCount;
        }

        public UnknownEntry ToUnknownEntry()
        {
            UnknownEntry entry = new UnknownEntry
            {
                Id = Id,
                Address = Address,
                BlocksCount = BlocksCount
            };
            return entry;
        }

        /// <summary>
        /// Builds from any Entry kind but copies only Address and BlocksCount, so Id stays at its
        /// default.
        /// </summary>
        public static Unknown From(Entry entry)
        {
            if (entry is null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            Unknown unknown = new Unknown
            {
                Address = entry.Address,
                BlocksCount = entry.BlocksCount
            };
            return unknown;
        }
    }
}
