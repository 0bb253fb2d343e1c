/*
 * Converts a VAT category summary into the fiscal VAT income list, and adds ticket amounts into an
 * existing summary.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
  internal static class VatSummaryExtensions
  {
    public static VatIncomes GetVatIncomes(this VatCategoriesSummary vatSummary)
    {
      VatIncomes result = new VatIncomes();

      // Produces one VatIncome per category, in the summary's enumeration order.
      foreach (VatCategorySummary categorySummary in vatSummary)
      {
        var vatCategory = categorySummary.Category;
        var vatRate = categorySummary.Rate;
        var taxableIncome = categorySummary.Amount;
        var vatAmount = categorySummary.Vat;

        var vatCategorySummary = new VatIncome(vatCategory, vatRate, taxableIncome, vatAmount);
        result.Add(vatCategorySummary);
      }

      return result;
    }

    public static void Add(this VatCategoriesSummary vatSummary, Ticket ticket)
    {
      if (ticket == null)
      {
        throw new System.ArgumentNullException(nameof(ticket));
      }

      // Only categories already in the summary receive amounts. Each item is changed in place by
      // adding the ticket's netto total for its category.
      foreach (var vatSummaryItem in vatSummary)
      {
        var vatCategory = vatSummaryItem.Category;
        vatSummaryItem.Amount += ticket.GetTotalAmountNetto(vatCategory);
      }
    }
  }
}
