/*
 * Describes an immutable run of consecutive blocks that starts at an address. The constructor
 * works out the address just past the run and the address of its final block. Equality and hashing
 * use only the start address and the block count. Ordering and the comparison operators use only
 * the last block address, so two pointers of different lengths that end on the same block compare
 * as zero yet are not equal. A zero block count is rejected during construction, because the
 * last-block calculation throws.
 */
using System;

namespace WellaLio.Infrastructure.Storage.Core.Domain
{
	internal readonly struct WormMemoryPointer : IComparable, IComparable<WormMemoryPointer>, IEquatable<WormMemoryPointer>
	{
		private readonly uint address;
		private readonly uint blocksCount;
		private readonly uint nextFreeEntryAddress;
		private readonly uint lastBlockAddress;

		public WormMemoryPointer(uint address, uint blocksCount)
		{
			this.address = address;
			this.blocksCount = blocksCount;
			// For address 10 and 3 blocks, the next entry address is 13 and the last block address
			// is 12.
			nextFreeEntryAddress = GetNextEntryAddress(address, blocksCount);
			// This reads the Address property, so address must be assigned above it; a blocksCount
			// of zero throws here.
			lastBlockAddress = GetLastBlockAddress(Address, blocksCount);
		}

		public uint Address => address;

		public uint BlocksCount => blocksCount;

		public uint NextEntryAddress => nextFreeEntryAddress;

		public uint LastBlockAddress => lastBlockAddress;

		internal static uint GetNextEntryAddress(uint address, uint blocksCount)
		{
			return address + blocksCount;
		}

		internal static uint GetLastBlockAddress(uint address, uint blocksCount)
		{
			if (blocksCount == 0)
				throw new ArgumentOutOfRangeException(nameof(blocksCount));

			return address + blocksCount - 1;
		}

		public int CompareTo(object obj)
		{
			// The unboxing cast throws for null or for an object of another type rather than
			// ordering it.
			return CompareTo((WormMemoryPointer)obj);
		}

		public int CompareTo(WormMemoryPointer other)
		{
			return LastBlockAddress.CompareTo(other.LastBlockAddress);
		}

		public override bool Equals(object obj)
		{
			if (obj is WormMemoryPointer other)
				return Equals(other);

			return false;
		}

		public bool Equals(WormMemoryPointer other)
		{
			return Equals(this, other);
		}

		public static bool Equals(WormMemoryPointer first, WormMemoryPointer second)
		{
			return
				first.Address == second.Address &&
				first.BlocksCount == second.BlocksCount;
		}

		public static bool operator ==(WormMemoryPointer first, WormMemoryPointer second)
		{
			return Equals(first, second);
		}

		public static bool operator !=(WormMemoryPointer first, WormMemoryPointer second)
		{
			return !(first == second);
		}

		public override int GetHashCode()
		{
			// This mixes the same two fields that Equals compares, so equal pointers always get
			// equal hashes.
			var hash = unchecked((int)2166136261);

			unchecked
			{
				hash = (hash * (int)16777619) ^ Address.GetHashCode();
				hash = (hash * (int)16777619) ^ BlocksCount.GetHashCode();
			}

			return hash;
		}

		public static bool operator <(WormMemoryPointer left, WormMemoryPointer right)
		{
			return left.CompareTo(right) < 0;
		}

		public static bool operator <=(WormMemoryPointer left, WormMemoryPointer right)
		{
			return left.CompareTo(right) <= 0;
		}

		public static bool operator >(WormMemoryPointer left, WormMemoryPointer right)
		{
			return left.CompareTo(right) > 0;
		}

		public static bool operator >=(WormMemoryPointer left, WormMemoryPointer right)
		{
			return left.CompareTo(right) >= 0;
		}
	}
}
