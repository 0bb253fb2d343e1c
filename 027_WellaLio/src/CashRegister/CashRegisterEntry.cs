/*
 * Adds a cash register code to dated entries. Validation and equality each run this entry's code
 * check together with the checks inherited from DatedEntry and StorageEntry, so every subclass
 * gets the same code, date, type and position rules.
 */
using CollectionExtensions;
using Exchange;
using Messages;
using WellaLio;
using Storage;
using System;

namespace CashRegister
{
	internal abstract class CashRegisterEntry : DatedEntry
	{
		private string cashRegisterCode;

		protected CashRegisterEntry()
		{
		}

		public string CashRegisterCode
		{
			get => this.cashRegisterCode;
			set => this.cashRegisterCode = value;
		}

		public override void ValidateAgainst(PcPokladnicaData pcPokladnicaData)
		{
			// The base call runs first so that a null pcPokladnicaData is rejected before its
			// CashRegisterCode is read.
			base.ValidateAgainst(pcPokladnicaData);

			// A null code in the data skips this check. Otherwise this entry's string is converted
			// to ORPCode before comparison.
			if (pcPokladnicaData.CashRegisterCode != null && pcPokladnicaData.CashRegisterCode != (ORPCode)this.CashRegisterCode)
				throw new InvalidOperationException(Strings.GetTableString2588());
		}

		public override bool IsSameAs(StorageEntry? other, bool forceEquals = false)
		{
			if (ReferenceEquals(this, other))
				return true;

			// Codes are compared with the ORPCode comparer rather than string equality.
			return other is CashRegisterEntry entry
				&& ORPCode.EqualityComparer.Instance.Equals(this.CashRegisterCode, entry.CashRegisterCode)
				&& base.IsSameAs(other, forceEquals);
		}
	}
}
