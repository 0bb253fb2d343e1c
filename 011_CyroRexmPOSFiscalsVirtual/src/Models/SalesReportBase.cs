/*
 * Common shape of a sales report: it fixes the currency label and VAT rates at construction and
 * leaves each total to subclasses, deriving only the combined negative-item figures.
 */
using System;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
	internal abstract class SalesReportBase
	{
		protected readonly string currencyLabel;
		protected readonly VatRates vatRates;

		/// <summary>
		/// An empty label is rejected as well as a null one, both with ArgumentNullException; null
		/// rates also throw.
		/// </summary>
		public SalesReportBase(string currencyLabel, VatRates vatRates)
		{
			if (String.IsNullOrEmpty(currencyLabel))
			{
				throw new ArgumentNullException(
					nameof(currencyLabel),
					"Currency label must not be null or empty.");
			}

			this.currencyLabel = currencyLabel;
			this.vatRates = vatRates ?? throw new ArgumentNullException(nameof(vatRates));
		}

		public string CurrencyLabel => currencyLabel;
		public VatRates VatRates => vatRates;

		public abstract VatCategoriesSummary VatSummary { get; }
		public abstract Math.Money CashTransfersBalance { get; }
		public abstract uint CashTransfersCount { get; }
		public abstract uint TicketsCount { get; }
		public abstract Math.Money DiscountAmount { get; }
		public abstract uint DiscountCount { get; }
		public abstract Math.Money NegativeAmount { get; }
		public abstract uint NegativeCount { get; }
		public abstract Math.Money ReturnAmount { get; }
		public abstract uint ReturnCount { get; }

		/// <summary>
		/// Discounts, negative items and returns together make up the negative total; for example,
		/// counts of 2, 1 and 3 give 6.
		/// </summary>
		public Math.Money TotalNegativeItemsAmount => DiscountAmount + NegativeAmount + ReturnAmount;
		public uint TotalNegativeItemsCount => DiscountCount + NegativeCount + ReturnCount;

		public abstract Math.Money RoundingUp { get; }
		public abstract Math.Money RoundingDown { get; }
	}
}
