/*
 * Builds a VAT summary for one ticket from the given rates, starting every category at zero and
 * adding the ticket's netto amount for each category from 1 to the rates' length.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using VatRates = CyroRex.mPOS.Fiscals.Virtual.Models.VatRates;

namespace CyroRex.mPOS.Fiscals.Virtual.Extensions
{
	internal static class TicketExtensions
	{
		public static VatCategoriesSummary GetVatSummary(this Ticket ticket, VatRates vatRates)
		{
			var currencyLabel = ticket.CurrencyLabel;
			var result = new VatCategoriesSummary(vatRates, currencyLabel);

			foreach (var summary in result)
			{
				var vatCategory = summary.Category;
				summary.Amount += ticket.GetTotalAmountNetto(vatCategory);
			}

			return result;
		}
	}
}
