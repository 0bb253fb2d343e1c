namespace WellaLio.Core.Data {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Immutable;
	using System.Linq;
	using WellaLio.Core.Extensions;

	/// <summary>
	/// Represents a tax summary for various <see cref="VatRate"/>s
	/// </summary>
	public sealed class VatRatesTaxSummary : IEnumerable<VatRateTaxSummary> {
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
		/// The summaries of the rates the items use (027's form, built by
		/// <see cref="WellaLio.IEnumerableExtensions.ToVatRatesTaxSummary"/>); the three slots above are
		/// the summaries of the free, reduced and basic rates, zero when no item uses them.
		/// </summary>
		internal VatRatesTaxSummary(ICollection<VatRateTaxSummary> summaries) {
			taxSummaries = (summaries ?? throw new ArgumentNullException(nameof(summaries))).ToImmutableList();
			zero = Find(VatRate.Free);
			reduced = Find(VatRate.Reduced);
			basic = Find(VatRate.Basic);

			// Summaries without a VAT rate add only to the non-taxable amount, never to the VAT base
			// or VAT totals.
			var taxableSummaries = summaries.Where(s => !s.VatRate.IsNone);
			TotalTaxableAmount = (Amount)taxableSummaries.Sum(s => (decimal)s.TotalAmount);
			sumTotalVatBase = (Amount)taxableSummaries.Sum(s => (decimal)s.VatBase);
			sumTotalVatAmount = (Amount)taxableSummaries.Sum(s => (decimal)s.VatAmount);
			TotalNonTaxableAmount = (Amount)summaries.Where(s => s.VatRate.IsNone).Sum(s => (decimal)s.TotalAmount);
			sumTotalAmounts = (Amount)((decimal)TotalTaxableAmount + (decimal)TotalNonTaxableAmount);
		}

		public Amount TotalTaxableAmount { get; }

		public Amount TotalNonTaxableAmount { get; }

		public IImmutableList<VatRateTaxSummary> GetTaxableTaxSummaries() => taxSummaries.Where(s => !s.VatRate.IsNone).ToImmutableList();

		public IImmutableList<VatRateTaxSummary> GetNonTaxableTaxSummaries() => taxSummaries.Where(s => s.VatRate.IsNone).ToImmutableList();

		public IEnumerator<VatRateTaxSummary> GetEnumerator() => taxSummaries.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		private VatRateTaxSummary Find(VatRate rate) => taxSummaries.FirstOrDefault(s => s.Rate == rate) ?? new VatRateTaxSummary((Amount)0m, rate);

		/// <summary>
		/// Creates a tax summary for <see cref="ReceiptItem"/>s ordered by their <see cref="VatRate"/>.
		/// </summary>
		/// <param name="items">A collection of <see cref="ReceiptItem"/>s.</param>
		/// <returns>A <see cref="VatRatesTaxSummary"/>.</returns>
		public static VatRatesTaxSummary Create(IEnumerable<ReceiptItem> items) {
			if (items == null) {
				throw new ArgumentNullException(nameof(items));
			}

			// One summary per rate the items use; the free, reduced and basic slots are zero when unused.
			return items.ToVatRatesTaxSummary();
		}

		private readonly IImmutableList<VatRateTaxSummary> taxSummaries;
		private readonly VatRateTaxSummary zero;
		private readonly VatRateTaxSummary reduced;
		private readonly VatRateTaxSummary basic;
		private readonly Amount sumTotalAmounts;
		private readonly Amount sumTotalVatBase;
		private readonly Amount sumTotalVatAmount;
	}
}
