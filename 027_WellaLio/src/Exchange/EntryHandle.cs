/*
 * Wraps a storage entry with an id that is read through a getter, and lets the IAddress interface
 * swap the wrapped entry. EntryComparer defines when two handles refer to the same entry.
 * EntryChangePlan uses it to take deleted entries out of duplicate groups.
 */
using Commands;
using ConflictResolution;
using System;
using System.Collections.Generic;
using Utilities;

namespace Exchange
{
	internal sealed partial class EntryHandle<TEntry> : EntryBase, EntryIndexGroup<TEntry>, IAddress
		where TEntry : StorageEntry
	{
		public static IEqualityComparer<EntryIndexGroup<TEntry>> EntryComparer = EntryEqualityComparer.Instance;

		private readonly Func<int> entryIdGetter;
		private TEntry? entry;
		private bool hasEntry;
		private readonly Type entryType;

		private EntryHandle(Func<int> entryIdGetter, TEntry? entry)
		{
			this.entryIdGetter = entryIdGetter ?? throw new ArgumentNullException(nameof(entryIdGetter));

			Entry = entry;
			HasEntry = entry != null;
			entryType = typeof(TEntry);
		}

		public bool HasId => Id != 0;
		/// <summary>
		/// The getter is called on every read, so Id and HasId reflect the current value rather
		/// than one captured earlier.
		/// </summary>
		public int Id => entryIdGetter();

		public TEntry? Entry
		{
			get => entry;
			set => entry = value;
		}

		public bool HasEntry
		{
			get => hasEntry;
			private set => hasEntry = value;
		}

		public Type EntryType => entryType;
		StorageEntry? IAddress.Entry => Entry;

		public static implicit operator EntryHandle<TEntry>(TEntry? entry)
		{
			return new EntryHandle<TEntry>(entry);
		}

		private static int GetId(TEntry? entry)
		{
			// A missing entry gives id 0, which the comparer treats as having no id.
			if (entry == null)
				return 0;

			return entry.Id;
		}

		private void SetEntry(TEntry? entry)
		{
			Entry = entry;
			HasEntry = entry != null;
		}

		private void SetEntry(StorageEntry? entry)
		{
			// Casting through object lets a null pass, but a non-null entry of another type throws
			// InvalidCastException.
			SetEntry((TEntry?)(object?)entry);
		}

		void IAddress.SetEntry(StorageEntry? entry)
		{
			SetEntry(entry);
		}

		private class EntryEqualityComparer : IEqualityComparer<EntryIndexGroup<TEntry>>
		{
			internal static EntryEqualityComparer Instance = new EntryEqualityComparer();

			public bool Equals(EntryIndexGroup<TEntry>? first, EntryIndexGroup<TEntry>? second)
			{
				if (ReferenceEquals(first, second))
					return true;

				if (first == null || second == null)
					return false;

				// Id 0 means no id, so two handles that both have id 0 never match on id.
				if (first.Id != 0 && second.Id != 0 && first.Id == second.Id)
					return true;

				// Without a matching id, handles are equal only when both hold entries that
				// IdentityComparer considers the same.
				if (first.HasEntry && second.HasEntry && IdentityComparer<TEntry>.Instance.Equals(first.Entry, second.Entry))
					return true;

				return false;
			}

			/// <summary>
			/// Equals accepts a match on either id or entry alone, so no single field can drive
			/// the hash; every handle hashes the same and hash-based lookups such as Except fall
			/// back to Equals.
			/// </summary>
			public int GetHashCode(EntryIndexGroup<TEntry> obj)
			{
				return 0;
			}
		}
	}
}
