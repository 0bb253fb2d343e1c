/*
 * Adds a creation date to storage entries. Validation and equality both require that date to
 * match.
 */
using CollectionExtensions;
using Commands;
using Exchange;
using Messages;
using System;

namespace Storage
{
	internal abstract class DatedEntry : StorageEntry
	{
		private long date;

		protected DatedEntry()
		{
		}

		public long Date
		{
			get => this.date;
			set => this.date = value;
		}

		public override void ValidateAgainst(PcPokladnicaData pcPokladnicaData)
		{
			// The base call checks for null and the entry type before the date is compared.
			base.ValidateAgainst(pcPokladnicaData);

			// The entry's date is converted through ModelExtensions.GetDate and must equal the
			// data's CreateDate exactly.
			DateTimeOffset createDate = ModelExtensions.GetDate(this);
			if (pcPokladnicaData.CreateDate != createDate)
				throw new InvalidOperationException(Strings.GetDateMismatchMessage());
		}

		public override bool IsSameAs(StorageEntry? other, bool forceEquals = false)
		{
			if (ReferenceEquals(this, other))
				return true;

			// Dates are compared as raw long values before the base id, address and block checks
			// run.
			return other is DatedEntry entry
				&& this.Date == entry.Date
				&& base.IsSameAs(other, forceEquals);
		}
	}
}
