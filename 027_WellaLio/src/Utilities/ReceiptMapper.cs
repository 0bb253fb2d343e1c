/*
 * Fills the money and identity fields of a receipt registration request. ApplyVatRates sets the
 * total, then walks the per-rate tax summary for receipt types that carry a tax breakdown. It
 * routes each rate's amounts into the standard, reduced, second reduced, zero-rate or non-taxable
 * fields, with the rates looked up against the issue date. ApplyIdentity copies the taxpayer
 * identifiers and cash register code from an identity.
 */
using System;

namespace Utilities;

internal static class ReceiptMapper
{
	public static void ApplyVatRates(this WellaLio.ReceiptRegistrationRequestReceiptData receipt, WellaLio.Core.Data.VatRatesTaxSummary taxItems, WellaLio.Core.Data.RoundingAmount roundingAmount)
	{
		if (receipt == null)
		{
			throw new ArgumentNullException("receipt");
		}
		if (taxItems == null)
		{
			throw new ArgumentNullException("taxItems");
		}
		// The amount is the summary total plus rounding, for example 12.34 + 0.01 = 12.35, and it
		// is set for every receipt type.
		receipt.Amount = (WellaLio.Amount)((decimal)taxItems.TotalAmount + (decimal)roundingAmount);
		// Other receipt types stop here and keep only the amount.
		if (receipt.ReceiptType != WellaLio.Core.Data.ReceiptType.CashRegister && receipt.ReceiptType != WellaLio.Core.Data.ReceiptType.Paragon && receipt.ReceiptType != WellaLio.Core.Data.ReceiptType.Invalid)
		{
			return;
		}
		WellaLio.Core.Data.ReceiptItems items = receipt.Items;
		DateTimeOffset issueDate = receipt.IssueDate;
		// A range bounded by the issue date is used for every rate lookup, so the category and
		// reduced index depend on when the receipt was issued.
		WellaLio.Core.Data.Queries.DateTimeOffsetRange currentDateRange = new WellaLio.Core.Data.Queries.DateTimeOffsetRange(null, issueDate);
		foreach (WellaLio.Core.Data.VatRateTaxSummary item in taxItems)
		{
			WellaLio.Core.Data.VatRate vatRate = item.VatRate;
			// A rate that is in the summary but on no receipt item is skipped.
			if (!WellaLio.IEnumerableExtensions.HasItemWithVatRate(items, vatRate))
			{
				continue;
			}
			if (vatRate.IsNone)
			{
				// The non-taxable amount comes from the summary-wide total, not from this entry.
				receipt.NonTaxableAmount = taxItems.TotalNonTaxableAmount;
				continue;
			}
			global::VatRates.VatRateInfo vatRateInfo = global::VatRates.VatRateInfo.GetInRange(vatRate, currentDateRange);
			if (vatRateInfo.Category == global::VatRates.VatRateCategory.Standard)
			{
				// Standard and zero-rate fields are assigned, so a later entry of the same
				// category replaces an earlier one.
				receipt.BasicVatAmount = item.VatAmount;
				receipt.TaxBaseBasic = item.VatBase;
				continue;
			}
			if (vatRateInfo.Category == global::VatRates.VatRateCategory.Reduced)
			{
				// Reduced amounts are added rather than assigned, so entries that resolve to the
				// same index accumulate. Index 0 fills the first reduced fields, index 1 the
				// second, and any other index throws.
				int num = global::VatRates.VatRateInfo.GetReducedIndexInRange(vatRate, currentDateRange);
				switch (num)
				{
				case 0:
					receipt.ReducedVatAmount = receipt.ReducedVatAmount + item.VatAmount;
					receipt.TaxBaseReduced = receipt.TaxBaseReduced + item.VatBase;
					break;
				case 1:
					receipt.SecondReducedVatAmount = receipt.SecondReducedVatAmount + item.VatAmount;
					receipt.TaxBaseSecondReduced = receipt.TaxBaseSecondReduced + item.VatBase;
					break;
				default:
					throw new NotSupportedException($"Unsupported tax rate (number {num}) for reporting to the Financial Administration.");
				}
				continue;
			}
			if (vatRateInfo.Category == global::VatRates.VatRateCategory.Zero)
			{
				receipt.TaxFreeAmount = item.TotalAmount;
				continue;
			}
			throw new NotSupportedException("Unsupported tax rate (" + $"category {vatRateInfo.Category.Value.Name}" + ") for reporting to the Financial Administration.");
		}
	}

	public static void ApplyIdentity(this WellaLio.ReceiptRegistrationRequestReceiptData receipt, WellaLio.Core.Data.Identity actorOrganizationUnit)
	{
		if (receipt == null)
		{
			throw new ArgumentNullException("receipt");
		}
		if (actorOrganizationUnit == null)
		{
			throw new ArgumentNullException("identity");
		}
		receipt.DIC = actorOrganizationUnit.DIC;
		// The identity must carry an organization unit, because it is read here without a check.
		receipt.CashRegisterCode = actorOrganizationUnit.OrganizationUnit.CashRegisterCode;
		receipt.ICO = actorOrganizationUnit.ICO;
		receipt.ICDPH = (string)actorOrganizationUnit.ICDPH;
	}
}
