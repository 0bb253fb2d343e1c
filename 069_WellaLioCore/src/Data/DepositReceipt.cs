/*
 * A cash deposit receipt: a cash transfer receipt fixed to the Deposit type. Equality is by value
 * over its type, amount, cash register code, and header and footer texts.
 */
using Adapters;

namespace WellaLio.Core.Data {
	public sealed class DepositReceipt : CashTransferReceiptBase {
		public DepositReceipt(ORPCode cashRegisterCode, Amount amount) : base(cashRegisterCode, WellaLio.Core.Data.ReceiptType.Deposit, amount) { }

		public override int GetHashCode() {
			// Mixes the same five values that Equals compares, so equal receipts get the same
			// hash.
			return new HashCodeBuilder()
				.MixAll(new object[] { Amount, CashRegisterCode, FooterText, HeaderText, ReceiptType })
				.ToHashCode();
		}
		/// <summary>
		/// A receipt of any other type, including a withdrawal, never equals a deposit.
		/// </summary>
		protected override bool Equals(ReceiptBase other) {
			return ReferenceEquals(other, null) == false
				&& other is DepositReceipt
				&& Equals((DepositReceipt)other);
		}
		public bool Equals(DepositReceipt other) {
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			return ReceiptType == other.ReceiptType
				&& Amount == other.Amount
				&& CashRegisterCode == other.CashRegisterCode
				&& (Text)FooterText == (Text)other.FooterText
				&& (Text)HeaderText == (Text)other.HeaderText;
		}
	}
}
