namespace WellaLio.Core.Data {
	using Adapters;

	/// <summary>
	/// Represents cash withdrawal receipt.
	/// </summary>
	public sealed class WithdrawReceipt : CashTransferReceiptBase {
		/// <summary>
		/// Constructs a new instance of <see cref="WithdrawReceipt"/>.
		/// </summary>
		/// <param name="cashRegisterCode">Cash register code.</param>
		/// <param name="amount">Amount of the withdrawal.</param>
		public WithdrawReceipt(ORPCode cashRegisterCode, Amount amount)
			: base(cashRegisterCode, ReceiptType.Withdraw, amount) { }

		/// <inheritdoc/>
		public override int GetHashCode() {
			// Hashes the same five fields that Equals compares, so equal receipts hash alike.
			return new HashCodeBuilder().MixAll(new object[] {
				Amount,
				CashRegisterCode,
				FooterText,
				HeaderText,
				ReceiptType
			}).ToHashCode();
		}

		/// <inheritdoc/>
		protected override bool Equals(ReceiptBase other) {
			// Only another WithdrawReceipt can be equal; other receipt kinds with the same fields
			// are not.
			return other is WithdrawReceipt x && Equals(x);
		}

		/// <inheritdoc cref="IEquatable{CashTransferReceiptBase}.Equals(CashTransferReceiptBase other)"/>
		public bool Equals(WithdrawReceipt other) {
			if (other == null) return false;
			if (ReferenceEquals(this, other)) return true;

			return
				ReceiptType == other.ReceiptType &&
				Amount == other.Amount &&
				CashRegisterCode == other.CashRegisterCode &&
				(Text)FooterText == (Text)other.FooterText &&
				(Text)HeaderText == (Text)other.HeaderText;
		}
	}
}
