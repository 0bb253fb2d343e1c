/*
 * Groups handles to entries considered duplicates under an ApplyOptions index. It stores them as a
 * read-only collection and rejects a null list.
 */
using ConflictResolution;
using Exchange;
using WellaLio;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Storage
{
	internal sealed class DuplicateGroup<TEntry> : EntryGroupBase, EntryGroup<TEntry>, IDuplicateGroup
		where TEntry : StorageEntry
	{
		private readonly IReadOnlyCollection<EntryIndexGroup<TEntry>> readers;

		internal DuplicateGroup(ApplyOptions index, IEnumerable<EntryIndexGroup<TEntry>>? readers)
			: this(index, readers != null ? readers.ToList() : null)
		{
		}

		internal DuplicateGroup(ApplyOptions index, IList<EntryIndexGroup<TEntry>>? readers)
			: base(index, readers)
		{
			ReadOnlyCollection<EntryIndexGroup<TEntry>> tempReaders = readers != null ? readers.ToReadOnlyCollection() : null!;
			if (tempReaders == null)
				throw new ArgumentNullException(nameof(readers));

			this.readers = tempReaders;
		}

		public IReadOnlyCollection<EntryIndexGroup<TEntry>> Entries => readers;
	}
}
