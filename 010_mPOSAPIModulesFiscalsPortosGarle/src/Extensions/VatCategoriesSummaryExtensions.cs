/*
 * Turns a VAT categories summary into VatIncomes rows and adds a ticket's per-category net totals
 * into that summary. Calling Add once per ticket accumulates the totals, and GetVatIncomes then
 * reads out category, rate, amount and VAT.
 */
using System;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;
using CyroRex.mPOS.Core.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Extensions
{
    internal static class VatCategoriesSummaryExtensions
    {
        public static VatIncomes GetVatIncomes(this VatCategoriesSummary vatSummary)
        {
            var vatIncomes = new VatIncomes();

            foreach (var item in vatSummary)
            {
                // Category and Rate are narrowed to byte because VatIncome takes bytes for both.
                var category = (byte)item.Category;
                var rate = (byte)item.Rate;
                var income = item.Amount;
                var vat = item.Vat;

                var vatIncome = new VatIncome(category, rate, income, vat);

                vatIncomes.Add(vatIncome);
            }

            return vatIncomes;
        }

        public static void Add(this VatCategoriesSummary vatSummary, Ticket ticket)
        {
            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            foreach (var categorySummary in vatSummary)
            {
                // The amount is added, not replaced, so repeated calls with different tickets
                // build a running total for each category, looked up by the category's byte value.
                categorySummary.Amount += ticket.GetTotalAmountNetto((byte)categorySummary.Category);
            }
        }
    }
}
