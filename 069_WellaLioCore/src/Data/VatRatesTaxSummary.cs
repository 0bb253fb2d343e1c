namespace WellaLio.Core.Data {
	using System;
	using System.Collections.Generic;
	using WellaLio.Core.Extensions;

	/// <summary>
	/// Represents a tax summary for various <see cref="VatRate"/>s
	/// </summary>
	public sealed class VatRatesTaxSummary {
		/// <summary>
		/// <see cref="VatRate.Free"/> tax summary
		/// </summary>
		public VatRateTaxSummary TaxFree => zero;

		/// <summary>
		/// <see cref="VatRate.Reduced"/> tax summary
		/// </summary>
		public VatRateTaxSummary ReducedVat => reduced;

		/// <summary>
		/// <see cref="VatRate.Basic"/> tax summary
		/// </summary>
		public VatRateTaxSummary BasicVat => basic;

		/// <summary>
		/// The sum of all <see cref="VatRateTaxSummary.TotalAmount"/>s for <see cref="TaxFree"/>, <see cref="ReducedVat"/> and <see cref="BasicVat"/>.
		/// </summary>
		public Amount TotalAmount => sumTotalAmounts;

		/// <summary>
		/// The sum of all <see cref="VatRateTaxSummary.VatBase"/>s for <see cref="TaxFree"/>, <see cref="ReducedVat"/> and <see cref="BasicVat"/>.
		/// </summary>
		public Amount TotalVatBase => sumTotalVatBase;

		/// <summary>
		/// The sum of all <see cref="VatRateTaxSummary.VatAmount"/> for <see cref="TaxFree"/>, <see cref="ReducedVat"/> and <see cref="BasicVat"/>.
		/// </summary>
		public Amount TotalVatAmout => sumTotalVatAmount;

		/// <summary>
		/// Private so that summaries come only from Create, which always builds all three rates.
		/// </summary>
		private VatRatesTaxSummary(VatRateTaxSummary zero, VatRateTaxSummary reduced, VatRateTaxSummary basic) {
			this.zero = zero ?? throw new ArgumentNullException(nameof(zero));
			this.reduced = reduced ?? throw new ArgumentNullException(nameof(reduced));
			this.basic = basic ?? throw new ArgumentNullException(nameof(basic));

			// Totals are summed once here as decimals, so they stay fixed with the parts. Example:
			// 10.00 + 12.00 + 24.00 gives 46.00.
			sumTotalAmounts = (Amount)((decimal)zero.TotalAmount + (decimal)reduced.TotalAmount + (decimal)basic.TotalAmount);
			// Each base is the rate total minus its rounded tax, so the summed base plus summed
			// tax equals the summed total exactly.
			sumTotalVatBase = (Amount)((decimal)zero.VatBase + (decimal)reduced.VatBase + (decimal)basic.VatBase);
			sumTotalVatAmount = (Amount)((decimal)zero.VatAmount + (decimal)reduced.VatAmount + (decimal)basic.VatAmount);
		}

		/// <summary>
		/// Creates a tax summary for <see cref="ReceiptItem"/>s ordered by their <see cref="VatRate"/>.
		/// </summary>
		/// <param name="items">A collection of <see cref="ReceiptItem"/>s.</param>
		/// <returns>A <see cref="VatRatesTaxSummary"/>.</returns>
		public static VatRatesTaxSummary Create(IEnumerable<ReceiptItem> items) {
			if (items == null) {
				throw new ArgumentNullException(nameof(items));
			}

			// Each rate is totalled separately; a rate with no items still gets a summary,
			// presumably of zero, so all three are always present.
			var taxFreeTotalAmount = items.GetTotalAmountForVatRate(VatRate.Free);
			var reducedTotalAmount = items.GetTotalAmountForVatRate(VatRate.Reduced);
			var basicTotalAmount = items.GetTotalAmountForVatRate(VatRate.Basic);

			var taxFree = new VatRateTaxSummary(taxFreeTotalAmount, VatRate.Free);
			var reduced = new VatRateTaxSummary(reducedTotalAmount, VatRate.Reduced);
			var basic = new VatRateTaxSummary(basicTotalAmount, VatRate.Basic);

			return new VatRatesTaxSummary(taxFree, reduced, basic);
		}

		private readonly VatRateTaxSummary zero;
		private readonly VatRateTaxSummary reduced;
		private readonly VatRateTaxSummary basic;
		private readonly Amount sumTotalAmounts;
		private readonly Amount sumTotalVatBase;
		private readonly Amount sumTotalVatAmount;
	}
}
