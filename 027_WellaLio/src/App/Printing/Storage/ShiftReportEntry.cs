/*
 * Stores a shift report entry with the ShiftReport memory type. Its equality adds a type check to
 * the shared cash register entry comparison, and its null handling matches the daily report's.
 */
using CashRegister;
using CollectionExtensions;
using Exchange;

namespace App.Printing.Storage
{
	internal sealed class ShiftReportEntry : CashRegisterEntry
	{
		public ShiftReportEntry()
		{
		}

		public override EntryType2 MemoryEntryType => EntryType2.ShiftReport;

		public override bool IsSameAs(StorageEntry? other, bool forceEquals = false)
		{
			if (ReferenceEquals(this, other))
				return true;

			// A DailyReportEntry with identical fields still compares unequal, because the type
			// test comes first.
			return other is ShiftReportEntry && base.IsSameAs(other, forceEquals);
		}

		public static bool AreEqual(ShiftReportEntry? first, ShiftReportEntry? second, bool forceEquals = false)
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
