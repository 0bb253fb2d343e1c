/*
 * Defines a dated storage entry kind whose equality check accepts only other instances of the same
 * kind and then defers to the base comparison. The instance and static helpers both route through
 * that check, so callers can compare two entries that may be null.
 */
using System;

using WellaLio;

namespace CashRegister
{
    using EntryType = CollectionExtensions.EntryType2;

    sealed class DefaultMemoryEntry : Storage.DatedEntry
    {
        public override EntryType MemoryEntryType
        {
            get
            {
                return CollectionExtensions.EntryType2.d;
            }
        }

        public override bool IsSameAs(Exchange.StorageEntry that, bool forceCheck = false)
        {
            if (Object.ReferenceEquals(this, that))
            {
                return true;
            }
            // The type test fails for null and for every other StorageEntry subtype, so those
            // return false before the base comparison runs.
            if (that is DefaultMemoryEntry thatChecked)
            {
                return base.IsSameAs(that, forceCheck);
            }
            else
            {
                return false;
            }
        }

        public bool IsEquivalentToEntry(DefaultMemoryEntry that, bool forceCheck = false)
        {
            // The cast only selects the base overload. The virtual call still lands in the
            // override above, so the type gate applies.
            return ((Exchange.StorageEntry)this).IsSameAs(that, forceCheck);
        }

        public static bool AreEquivalent(DefaultMemoryEntry oneEntry, DefaultMemoryEntry anotherEntry, bool forceCheck = false)
        {
            // When the first argument is null, the comparison is swapped onto the second. When
            // both are null the result is false, not true.
            return (oneEntry != null) ?
                oneEntry.IsEquivalentToEntry(anotherEntry, forceCheck) :
                anotherEntry?.IsEquivalentToEntry(oneEntry, forceCheck) ?? false;
        }
    }
}
