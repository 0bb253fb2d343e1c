/*
 * Common base for sales report models: it holds a required currency label and VAT rates, leaves
 * each count and amount to subclasses, and derives the negative-item totals by adding the
 * discount, negative and return figures.
 */
using System;

using Money = CyroRex.Math.Money;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Models
{
    internal abstract class SalesReportBase
    {
        protected readonly string currencyLabel;
        protected readonly VatRates vatRates;

        public SalesReportBase(string currencyLabel, VatRates vatRates)
        {
            // An empty label is rejected the same way as a null one, with ArgumentNullException.
            if (string.IsNullOrEmpty(currencyLabel))
            {
                throw new ArgumentNullException(nameof(currencyLabel), "Currency label must not be null or empty.");
            }

            this.currencyLabel = currencyLabel;
            this.vatRates = vatRates ?? throw new ArgumentNullException(nameof(vatRates));
        }

        public string CurrencyLabel => currencyLabel;

        public VatRates VatRates => vatRates;

        public abstract VatCategoriesSummary VatSummary { get; }

        /// <summary>
        /// Adds the three abstract amounts with Money addition; e.g. discount 5, negative 2 and
        /// return 3 give 10. The count total below works the same way with uint addition.
        /// </summary>
        public Money TotalNegativeItemsAmount => DiscountAmount + NegativeAmount + ReturnAmount;

        public uint TotalNegativeItemsCount => DiscountCount + NegativeCount + ReturnCount;

        public abstract Money CashTransfersBalance { get; }

        public abstract uint CashTransfersCount { get; }

        public abstract uint TicketsCount { get; }

        public abstract Money DiscountAmount { get; }

        public abstract uint DiscountCount { get; }

        public abstract Money NegativeAmount { get; }

        public abstract uint NegativeCount { get; }

        public abstract Money ReturnAmount { get; }

        public abstract uint ReturnCount { get; }

        public abstract Money RoundingDown { get; }

        public abstract Money RoundingUp { get; }
    }
}
