/*
 * Describes one memory entry as a run of blocks: its start address, its block count and its entry
 * type. It also stores the address just past the run and the address of its last block, so callers
 * read them without recomputing. Equality and hashing use the start address, the block count and
 * the type. Ordering and the relational operators use only the last block address, so two pointers
 * that differ only in type compare as 0 yet are not equal.
 */
using System;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;

namespace WellaLio.Infrastructure.Storage.Core.Domain
{
    internal readonly struct WormMemoryEntryPointer : IEquatable<WormMemoryEntryPointer>, IComparable<WormMemoryEntryPointer>, IComparable
    {
        private readonly uint address;
        private readonly uint blocksCount;
        private readonly MemoryEntryType memoryEntryType;

        /// <summary>
        /// These two fields are derived from the address and the block count, and are cached in
        /// both constructors.
        /// </summary>
        private readonly uint nextEntryAddress;
        private readonly uint lastBlockAddress;

        /// <summary>
        /// Copies the precomputed next-entry and last-block addresses from the given pointer, and
        /// attaches the entry type to them.
        /// </summary>
        public WormMemoryEntryPointer(WormMemoryPointer memoryPointer, MemoryEntryType memoryEntryType)
        {
            this.address = memoryPointer.Address;
            this.blocksCount = memoryPointer.BlocksCount;
            this.nextEntryAddress = memoryPointer.NextEntryAddress;
            this.lastBlockAddress = memoryPointer.LastBlockAddress;
            this.memoryEntryType = memoryEntryType;
        }

        /// <summary>
        /// Derives the next-entry and last-block addresses through the static helpers on
        /// WormMemoryPointer, so they are worked out the same way as for a WormMemoryPointer built
        /// from the same address and block count.
        /// </summary>
        public WormMemoryEntryPointer(uint address, uint blocksCount, MemoryEntryType memoryEntryType)
        {
            this.address = address;
            this.blocksCount = blocksCount;
            this.memoryEntryType = memoryEntryType;
            
            this.nextEntryAddress = WormMemoryPointer.GetNextEntryAddress(address, blocksCount);
            this.lastBlockAddress = WormMemoryPointer.GetLastBlockAddress(address, blocksCount);
        }

        public uint Address => this.address;

        public uint BlocksCount => this.blocksCount;

        public MemoryEntryType Type => this.memoryEntryType;

        public uint NextEntryAddress => this.nextEntryAddress;
       
        public uint LastBlockAddress => this.lastBlockAddress;

        /// <summary>
        /// The argument is unboxed straight away, so null or any other type throws instead of
        /// returning a value.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((WormMemoryEntryPointer)obj);

        /// <summary>
        /// Sorts by where each entry ends. The start address, block count and type play no part in
        /// the ordering.
        /// </summary>
        public int CompareTo(WormMemoryEntryPointer other) => this.LastBlockAddress.CompareTo(other.LastBlockAddress);

        /// <summary>
        /// Mixes the same three fields that Equals compares, so equal pointers always get equal
        /// hashes. The cached derived addresses are left out.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked // disable overflow, for the unlikely possibility that you 
            {         //  are compiling with overflow-checking enabled
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ this.Address.GetHashCode();
                hash = (hash * 16777619) ^ this.BlocksCount.GetHashCode();
                hash = (hash * 16777619) ^ this.Type.GetHashCode();
                return hash;
            }
        }
        public override bool Equals(object obj)
        {
            if (obj is WormMemoryEntryPointer other)
            {
                return this.Equals(other);
            }
            return false;
        }
        public bool Equals(WormMemoryEntryPointer other) => Equals(this, other);

        public static bool Equals(WormMemoryEntryPointer first, WormMemoryEntryPointer second) => first.Address == second.Address &&
                                                                                                   first.BlocksCount == second.BlocksCount &&
                                                                                                   first.Type == second.Type;

        public static bool operator ==(WormMemoryEntryPointer first, WormMemoryEntryPointer second) => Equals(first, second);

        public static bool operator !=(WormMemoryEntryPointer first, WormMemoryEntryPointer second) => !(first == second);

        /// <summary>
        /// These operators rest on CompareTo, not on Equals, so a &lt;= b and a &gt;= b can both
        /// hold while a == b is false.
        /// </summary>
        public static bool operator <(WormMemoryEntryPointer left, WormMemoryEntryPointer right) => left.CompareTo(right) < 0;

        public static bool operator <=(WormMemoryEntryPointer left, WormMemoryEntryPointer right) => left.CompareTo(right) <= 0;

        public static bool operator >(WormMemoryEntryPointer left, WormMemoryEntryPointer right) => left.CompareTo(right) > 0;

        public static bool operator >=(WormMemoryEntryPointer left, WormMemoryEntryPointer right) => left.CompareTo(right) >= 0;
    }
}
