using CollectionExtensions;
using Commands;
using System;

namespace Exchange
{
	/// <summary>
	/// Represents an entry stored in memory.
	/// </summary>
	internal abstract class StorageEntry : DomainObject
	{
		/// <summary>
		/// Location in register memory counted in blocks; with address 10 and 3 blocks, the entry
		/// ends at block 12 and the next one starts at 13.
		/// </summary>
		private uint address;
		private uint blocksCount;

		protected StorageEntry()
		{
		}

		/// <summary>
		/// Gets the type of this <see cref="StorageEntry"/> in the memory.
		/// </summary>
		public abstract EntryType2 MemoryEntryType { get; }

		/// <summary>
		/// Gets or sets the address of this <see cref="StorageEntry"/>.
		/// </summary>
		public uint Address
		{
			get => this.address;
			set => this.address = value;
		}

		/// <summary>
		/// Gets or sets the amount of blocks this <see cref="StorageEntry"/> takes.
		/// </summary>
		public uint BlocksCount
		{
			get => this.blocksCount;
			set => this.blocksCount = value;
		}

		/// <summary>
		/// Gets the address of the next <see cref="StorageEntry"/> that can be written into the garleLia's memory.
		/// </summary>
		public uint NextEntryAddress => unchecked(this.Address + this.BlocksCount);

		/// <summary>
		/// Gets the address of the last block of this <see cref="StorageEntry"/>.
		/// </summary>
		public uint LastBlockAddress => unchecked(this.Address + (this.BlocksCount - 1));

		/// <summary>
		/// Verifies that the specified data belong to an entry of this type.
		/// </summary>
		public virtual void ValidateAgainst(PcPokladnicaData pcPokladnicaData)
		{
			if (pcPokladnicaData == null)
				throw new ArgumentNullException(nameof(pcPokladnicaData));

			// Validate entry type
			if (pcPokladnicaData.EntryType != this.MemoryEntryType)
				throw new InvalidOperationException("Nesprávny typ údajov PC pokladnice.");
		}

		/// <summary>
		/// Determines whether this and another specified <see cref="StorageEntry"/> have the same value.
		/// </summary>
		/// <param name="other" />
		/// <param name="forceEquals" />
		/// <returns></returns>
		public virtual bool IsSameAs(StorageEntry? other, bool forceEquals = false)
		{
			if (ReferenceEquals(this, other))
				return true;

			// forceEquals skips the id comparison, so entries match on address and block count
			// alone.
			if (other != null)
			{
				if (forceEquals || this.Id == other.Id)
				{
					if (this.Address == other.Address)
						return this.BlocksCount == other.BlocksCount;
				}
			}

			return false;
		}

		/// <summary>
		/// Two nulls give false; otherwise the non-null entry's IsSameAs decides.
		/// </summary>
		internal static bool AreEqual(StorageEntry? first, StorageEntry? second, bool forceEquals = false)
		{
			if (first == null)
			{
				if (second == null)
					return false;

				return second.IsSameAs(first, forceEquals);
			}

			return first.IsSameAs(second, forceEquals);
		}
	}
}
