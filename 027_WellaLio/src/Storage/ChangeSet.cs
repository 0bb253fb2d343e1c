/*
 * Holds the entries to insert and delete for one entry type. It also passes both sequences to the
 * EntryDiff base. A change set can be built from inserts alone, and Empty is a shared instance
 * with nothing in either list.
 */
using Exchange;
using WellaLio;
using Resolution;
using System;
using System.Collections.Generic;

namespace Storage
{
	internal sealed class ChangeSet<TEntry> : EntryDiff, IDeepCloneable<ChangeSet<TEntry>>, IDeepCloneable
		where TEntry : StorageEntry
	{
		private static readonly ChangeSet<TEntry> empty = new ChangeSet<TEntry>();

		private readonly IReadOnlyCollection<TEntry> insert;
		private readonly IReadOnlyCollection<TEntry> delete;

		private ChangeSet() : this(Array.Empty<TEntry>(), Array.Empty<TEntry>())
		{
		}

		internal ChangeSet(IEnumerable<TEntry> entriesToInsert, IEnumerable<TEntry> entriesToDelete)
			: base(entriesToInsert, entriesToDelete)
		{
			this.insert = entriesToInsert.ToReadOnlyCollection();
			this.delete = entriesToDelete.ToReadOnlyCollection();
		}

		internal ChangeSet(ChangeSet<TEntry> other)
			: base(other)
		{
			// The copy reuses the other set's read-only collections rather than building new ones.
			// DeepClone therefore shares those collections and their entries with the original.
			this.insert = other.Insert;
			this.delete = other.Delete;
		}

		public IReadOnlyCollection<TEntry> Insert => insert;
		public IReadOnlyCollection<TEntry> Delete => delete;

		internal static ChangeSet<TEntry> Empty => empty;

		internal static ChangeSet<TEntry> FromInserts(IEnumerable<TEntry> entries)
		{
			// Creates a set with inserts only; its delete list is empty.
			return new ChangeSet<TEntry>(entries, Array.Empty<TEntry>());
		}

		public ChangeSet<TEntry> DeepClone()
		{
			return new ChangeSet<TEntry>(this);
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
