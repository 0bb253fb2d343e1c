/*
 * Marks an entry as the Unknown memory type and adds a factory and a field-wise equality check for
 * it.
 */
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using System;

namespace WellaLio.Storage.Indexing.Domain
{
    internal sealed class UnknownEntry : Entry
    {
        public override MemoryEntryType MemoryEntryType => MemoryEntryType.Unknown;

        /// <summary>
        /// Copies only Address and BlocksCount from an entry of any kind, so Id is left at its
        /// default.
        /// </summary>
        public static UnknownEntry From(Entry entry)
        {
            if (entry is null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            UnknownEntry unknownEntry = new UnknownEntry
            {
                Address = entry.Address,
                BlocksCount = entry.BlocksCount
            };
            return unknownEntry;
        }

        /// <summary>
        /// The same instance or two nulls are equal, and one null is not. Otherwise Address and
        /// BlocksCount must match, and Id must match too unless skipIdCheck is set. For example,
        /// Ids 1 and 2 at equal Address and BlocksCount compare equal only when skipIdCheck is
        /// true.
        /// </summary>
        public static new bool Equals(UnknownEntry first, UnknownEntry second, bool skipIdCheck = false)
        {
            if (object.ReferenceEquals(first, second))
            {
                return true;
            }

            if (first is null || second is null)
            {
                return false;
            }

            if (skipIdCheck || (first.Id == second.Id))
            {
                if ((first.Address == second.Address) && (first.BlocksCount == second.BlocksCount))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
