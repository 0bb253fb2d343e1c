/*
 * Works out what to write and delete for a batch of storage entries, given duplicate groups and
 * previously deleted entries. The constructor splits the input into entries to insert, stored
 * entries to remove, and the leftover inputs. It also trims each duplicate group of deleted
 * members. Callers that forbid duplicates call ThrowIfDuplicates afterwards.
 */
using CollectionExtensions;
using ConflictResolution;
using WellaLio;
using Storage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Utilities;

namespace Exchange
{
	internal class EntryChangePlan<TEntry> : EntrySegmentResultsBase
		where TEntry : StorageEntry
	{
		private static readonly EntryChangePlan<TEntry> empty = new EntryChangePlan<TEntry>();

		private readonly IReadOnlyCollection<TEntry> entriesToInsert;
		private readonly IReadOnlyCollection<EntryGroup<TEntry>> duplicates;
		private readonly IReadOnlyCollection<TEntry> entriesToDelete;
		private readonly IReadOnlyCollection<TEntry> deletedEntries;

		/// <summary>
		/// Backs the shared Empty instance; all four collections start empty.
		/// </summary>
		private EntryChangePlan() : base()
		{
			entriesToInsert = Array.Empty<TEntry>().ToReadOnlyCollection();
			duplicates = Array.Empty<DuplicateGroup<TEntry>>().ToReadOnlyCollection();
			entriesToDelete = Array.Empty<TEntry>().ToReadOnlyCollection();
			deletedEntries = Array.Empty<TEntry>().ToReadOnlyCollection();
		}

		internal EntryChangePlan(IEnumerable<TEntry> entries)
			: this(entries, Array.Empty<EntryGroup<TEntry>>(), Array.Empty<TEntry>())
		{
		}

		internal EntryChangePlan(IEnumerable<TEntry> entries, IEnumerable<EntryGroup<TEntry>> duplicates, IEnumerable<TEntry> deletedEntries)
		{
			// Except already drops repeats and removes inputs equal to a deleted entry; the result
			// is then passed through DistinctWithDefaultComparer.
			ReadOnlyCollection<TEntry> entriesToInsert = entries.Except(deletedEntries).DistinctWithDefaultComparer().ToReadOnlyCollection();
			// Compares by identity, so this keeps each input object that was not placed in the
			// insert list. That includes inputs removed because they matched a deletion, and later
			// copies dropped as repeats.
			ReadOnlyCollection<TEntry> entriesNotDeleted = entries.Except(entriesToInsert, IdentityComparer<TEntry>.Instance).ToReadOnlyCollection();
			// Deleted entries no longer among the inputs are scheduled for removal. Entries with
			// Id 0 are left out.
			ReadOnlyCollection<TEntry> entriesToDelete = deletedEntries.Except(entries).Where(t => t.Id != 0).DistinctWithDefaultComparer().ToReadOnlyCollection();
			// This lazy query makes a new handle for each deleted entry every time it is
			// enumerated. The loop below enumerates it once per duplicate group.
			IEnumerable<EntryIndexGroup<TEntry>> temp = deletedEntries.Select(t => new EntryHandle<TEntry>(t));

			List<EntryGroup<TEntry>> tempDuplicates = new List<EntryGroup<TEntry>>();
			foreach (EntryGroup<TEntry> duplicate in duplicates)
			{
				// A member is removed when EntryComparer matches it to a deleted entry, either by
				// equal non-zero id or by entry identity.
				IEnumerable<EntryIndexGroup<TEntry>> entriesInByDuplicate = duplicate.Entries.Except(temp, EntryHandle<TEntry>.EntryComparer);
				// Only groups that still have two or more members remain. For example, a group of
				// three with one deleted member keeps two and stays, while a group of two with one
				// deleted member is dropped.
				if (entriesInByDuplicate.Count() > 1)
				{
					DuplicateGroup<TEntry> temp1 = new DuplicateGroup<TEntry>(duplicate.Index, entriesInByDuplicate);
					tempDuplicates.Add(temp1);
				}
			}

			if (entriesToDelete.Any(t => t.Id == 0))
				throw new ArgumentException($"Parameter {nameof(deletedEntries)} is invalid.", nameof(deletedEntries));

			this.entriesToInsert = entriesToInsert;
			this.duplicates = tempDuplicates.AsReadOnly();
			this.entriesToDelete = entriesToDelete;
			// DeletedEntries exposes the inputs that were not inserted, not the deletedEntries
			// argument.
			this.deletedEntries = entriesNotDeleted;
		}

		public IReadOnlyCollection<TEntry> EntriesToInsert => entriesToInsert;
		public IReadOnlyCollection<EntryGroup<TEntry>> Duplicates => duplicates;
		public IReadOnlyCollection<TEntry> EntriesToDelete => entriesToDelete;
		public IReadOnlyCollection<TEntry> DeletedEntries => deletedEntries;

		internal static EntryChangePlan<TEntry> Empty => empty;

		internal void ThrowIfDuplicates()
		{
			// Any surviving duplicate group is an error here.
			if (Duplicates.Count > 0)
				throw new StorageException("Dublikáty nejsou povolené.");
		}
	}
}
