namespace WellaLio.Core.Data {
	using System;

	/// <summary>
	/// Represents a general tax summary for a specific <see cref="VatRate"/>.
	/// </summary>
	public sealed class VatRateTaxSummary {
		/// <summary>
		/// The total amount (inculdes <see cref="VatAmount"/> and <see cref="VatBase"/>).
		/// </summary>
		public Amount TotalAmount => totalAmount;

		/// <summary>
		/// <see cref="VatRate"/>
		/// </summary>
		public VatRate Rate => vatRate;

		/// <summary>
		/// <see cref="Rate"/> under the name 027's callers use.
		/// </summary>
		public VatRate VatRate => vatRate;

		/// <summary>
		/// The <see cref="VatRate"/> amount of <see cref="TotalAmount"/>.
		/// </summary>
		public Amount VatAmount => vatAmount;

		/// <summary>
		/// The amount without <see cref="VatRate"/>.
		/// </summary>
		public Amount VatBase => vatBase;

		/// <summary>
		/// Creates a new instance of <see cref="VatRateTaxSummary"/>.
		/// </summary>
		/// <param name="totalAmount">The total amount (must inculde <see cref="VatAmount"/> and <see cref="VatBase"/>).</param>
		/// <param name="rate">A valid <see cref="VatRate"/>.</param>
		public VatRateTaxSummary(Amount totalAmount, VatRate rate) {
			this.totalAmount = totalAmount;
			this.vatRate = rate;
			// Tax is extracted from a gross amount: total times rate over 100 plus rate, rounded
			// to cents with halves away from zero. Example: 12.00 at rate 20 gives 2.00.
			var calculatedTax = Math.Round(((decimal)totalAmount * (decimal)rate) / (100 + (decimal)rate), 2, MidpointRounding.AwayFromZero);
			// The base is derived by subtraction rather than rounded separately, so base plus tax
			// always equals the total. Example: 12.00 minus 2.00 gives 10.00.
			var calculatedBase = (decimal)totalAmount - calculatedTax;
			this.vatAmount = new Amount(calculatedTax);
			this.vatBase = new Amount(calculatedBase);
		}

		private readonly Amount totalAmount;
		private readonly VatRate vatRate;
		private readonly Amount vatAmount;
		private readonly Amount vatBase;
	}
}
