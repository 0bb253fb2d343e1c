using System;

namespace WellaLio.Storage.Indexing.Domain
{
    /// <summary>
    /// Points at an index entry by its id, holding the entry itself once it is known. A pointer
    /// made from an entry is loaded from the start; one made from an id alone is loaded later by
    /// <see cref="SetEntry"/>.
    /// </summary>
    internal sealed class EntryPointer<TEntry> : IEntryPointer<TEntry>
        where TEntry : Entry
    {
        private TEntry entry;

        public EntryPointer(int id)
        {
            Id = id;
        }

        public EntryPointer(TEntry entry)
        {
            this.entry = entry ?? throw new ArgumentNullException(nameof(entry));
            Id = entry.Id;
        }

        public int Id { get; }

        public TEntry Entry => entry;

        Entry IEntryPointer.Entry => entry;

        public bool HasEntry => entry != null;

        public Type EntryType => typeof(TEntry);

        /// <summary>
        /// Stores the loaded entry; an entry of another type throws InvalidCastException.
        /// </summary>
        public void SetEntry(Entry entry)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            this.entry = (TEntry)entry;
        }
    }
}
