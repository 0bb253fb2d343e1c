/*
 * Stores a daily report entry with the DailyReport memory type. It equals another entry only when
 * that entry is also a DailyReportEntry and the base checks pass: cash register code, date, id
 * (skipped when forceEquals is set), address and block count.
 */
using CashRegister;
using CollectionExtensions;
using Exchange;

namespace App.Printing.Storage
{
	internal sealed class DailyReportEntry : CashRegisterEntry
	{
		public DailyReportEntry()
		{
		}

		public override EntryType2 MemoryEntryType => EntryType2.DailyReport;

		public override bool IsSameAs(StorageEntry? other, bool forceEquals = false)
		{
			if (ReferenceEquals(this, other))
				return true;

			return other is DailyReportEntry && base.IsSameAs(other, forceEquals);
		}

		public bool IsSameAs(DailyReportEntry? other, bool forceEquals = false)
		{
			// The cast to StorageEntry? selects the virtual override instead of this overload,
			// which would otherwise call itself forever.
			return IsSameAs((StorageEntry?)other, forceEquals);
		}

		public static bool AreEqual(DailyReportEntry? first, DailyReportEntry? second, bool forceEquals = false)
		{
			// A null first yields false even when second is also null, because IsSameAs(null) is
			// false.
			if (first == null)
				return second?.IsSameAs(first, forceEquals) ?? false;

			return first.IsSameAs(second, forceEquals);
		}
	}
}
